using UnityEngine;
using System;

public class RockPaperScissors : Base2DGame
{
    protected const int STATE_CHOSE_MOVE = 0;   // Waiting for the player to select a move
    protected const int STATE_DOING_PLAY = 1;
    protected const int STATE_SHOW_RESULT = 2;

    protected int iGameState;

    protected int iPlayerMove;
    protected int iComputerMove;

    protected int iWinner;

    protected PhantomRect[] rMoveButton = new PhantomRect[3];

    // actual graphical assets to use
    protected PhantomTexture m_pBackgroundTexture;
    public Texture2D gfxGameBackground;

    public Texture2D gfxChoseMoveButtons;
    // player's hand textures
    public Texture2D gfxPlayerFist;
    public Texture2D gfxPlayerRock;
    public Texture2D gfxPlayerPaper;
    public Texture2D gfxPlayerScissors;

    // calculated textures
    protected PhantomTexture[] m_pPlayerHandTexture = new PhantomTexture[4] { null, null, null, null };
    protected PhantomSprite[] m_pPlayerHandSprite = new PhantomSprite[4] { null, null, null, null };

    // computer's hand textures
    public Texture2D gfxComputerFist;
    public Texture2D gfxComputerRock;
    public Texture2D gfxComputerPaper;
    public Texture2D gfxComputerScissors;

    protected PhantomTexture[] m_pComputerHandTexture = new PhantomTexture[4] { null, null, null, null};
    protected PhantomSprite[] m_pComputerHandSprite = new PhantomSprite[4] { null, null, null, null };

    protected PhantomTexture[,]  m_pMoveButtonTexture = new PhantomTexture[3,2] { { null, null }, { null, null }, { null, null } };

    public Texture2D gfxResults;
    protected PhantomTexture[] m_pResultTexture = new PhantomTexture[3] { null, null, null };

    public RockPaperScissors()
    {

    }

    // Standard function to init - just calls the other init functions in the proper order
    public override void Init()
    {
        InitGameVariables();
        InitCoords();
        InitGraphics();
        InitSounds();
    }

    public override void InitGameVariables()
    {
        base.InitGameVariables();

        iGameState = STATE_CHOSE_MOVE;
        iWinner = -1;
    }

    public void InitCoords()
    {
        // create our buttons
        rMoveButton[0] = PhantomUtil.CreateRectFromCenterCoord(0.5f, 0.3f, 0.1f, (16.0f / 90.0f));
        rMoveButton[1] = PhantomUtil.CreateRectFromCenterCoord(0.5f, 0.5f, 0.1f, (16.0f / 90.0f));
        rMoveButton[2] = PhantomUtil.CreateRectFromCenterCoord(0.5f, 0.7f, 0.1f, (16.0f / 90.0f));
    }

    // Takes the specifed graphics and scales them as necessary
    public override void InitGraphics()
    {
        base.InitGraphics();

        m_pBackgroundTexture = new PhantomTexture(gfxGameBackground, 0.8f, 1.0666667f);

        m_pPlayerHandTexture[0] = new PhantomTexture(gfxPlayerFist, 0.4f, (16.0f / 45.0f) );
        m_pPlayerHandTexture[1] = new PhantomTexture(gfxPlayerRock, 0.4f, (16.0f / 45.0f) );
        m_pPlayerHandTexture[2] = new PhantomTexture(gfxPlayerPaper, 0.4f, (16.0f / 45.0f) );
        m_pPlayerHandTexture[3] = new PhantomTexture(gfxPlayerScissors, 0.4f, (16.0f / 45.0f) );

        m_pComputerHandTexture[0] = new PhantomTexture(gfxComputerFist, 0.4f, (16.0f / 45.0f) );
        m_pComputerHandTexture[1] = new PhantomTexture(gfxComputerRock, 0.4f, (16.0f / 45.0f) );
        m_pComputerHandTexture[2] = new PhantomTexture(gfxComputerPaper, 0.4f, (16.0f / 45.0f) );    
        m_pComputerHandTexture[3] = new PhantomTexture(gfxComputerScissors, 0.4f, (16.0f / 45.0f) );

        for (int i = 0; i < 4; i++)
        {
            m_pPlayerHandSprite[i] = new PhantomSprite( m_pPlayerHandTexture[i] );
            m_pComputerHandSprite[i] = new PhantomSprite(m_pComputerHandTexture[i]);

            m_pPlayerHandSprite[i].SetScale(1.2f); // big hands!
            m_pComputerHandSprite[i].SetScale(1.2f); // big hands!

            m_pPlayerHandSprite[i].SetMidPosition(0.36f, 0.5f);
            m_pComputerHandSprite[i].SetMidPosition(0.64f, 0.5f);

            m_pPlayerHandSprite[i].SetFadeLevel(0.0f);
            m_pComputerHandSprite[i].SetFadeLevel(0.0f);
        }

        // initial setup - display fist
        m_pPlayerHandSprite[0].SetFadeLevel(1.0f);
        m_pComputerHandSprite[0].SetFadeLevel(1.0f);

        m_pMoveButtonTexture[0,0] = new PhantomTexture(gfxChoseMoveButtons, 0.1f, (16.0f / 90.0f), new PhantomRect(0.0f, 0.0f, 0.25f, 0.5f));
        m_pMoveButtonTexture[0,1] = new PhantomTexture(gfxChoseMoveButtons, 0.1f, (16.0f / 90.0f), new PhantomRect(0.0f, 0.5f, 0.25f, 0.5f));

        m_pMoveButtonTexture[1,0] = new PhantomTexture(gfxChoseMoveButtons, 0.1f, (16.0f / 90.0f), new PhantomRect(0.25f, 0.0f, 0.25f, 0.5f));
        m_pMoveButtonTexture[1,1] = new PhantomTexture(gfxChoseMoveButtons, 0.1f, (16.0f / 90.0f), new PhantomRect(0.25f, 0.5f, 0.25f, 0.5f));

        m_pMoveButtonTexture[2,0] = new PhantomTexture(gfxChoseMoveButtons, 0.1f, (16.0f / 90.0f), new PhantomRect(0.5f, 0.0f, 0.25f, 0.5f));
        m_pMoveButtonTexture[2,1] = new PhantomTexture(gfxChoseMoveButtons, 0.1f, (16.0f / 90.0f), new PhantomRect(0.5f, 0.5f, 0.25f, 0.5f));

        m_pResultTexture[0] = new PhantomTexture(gfxResults, 0.4f, (16.0f / 90.0f), new PhantomRect(0.0f, 0.0f, 1.0f, 0.25f));
        m_pResultTexture[1] = new PhantomTexture(gfxResults, 0.4f, (16.0f / 90.0f), new PhantomRect(0.0f, 0.25f, 1.0f, 0.25f));
        m_pResultTexture[2] = new PhantomTexture(gfxResults, 0.4f, (16.0f / 90.0f), new PhantomRect(0.0f, 0.5f, 1.0f, 0.25f));

    }

    // Standard function to init - currently not used and may be removed in the future
    public override void InitSounds()
    {
        base.InitSounds();
    }

    public override void UpdateGame()
    {
        if (iGameState == STATE_DOING_PLAY)
        {
            if (m_pPlayerHandSprite[0].ActionsComplete() )
            {
                iGameState = STATE_SHOW_RESULT;

                if (iPlayerMove == iComputerMove)
                {
                    iWinner = 2;
                }
                else
                {
                    if (iPlayerMove  == 1 && iComputerMove == 2) // rock vs paper
                    {
                        iWinner = 1; // computer wins
                    }

                    if (iPlayerMove == 1 && iComputerMove == 3) // rock vs scissors
                    {
                        iWinner = 0; // player wins
                    }

                    if (iPlayerMove == 2 && iComputerMove == 1) // paper vs rock
                    {
                        iWinner = 0; // player wins
                    }

                    if (iPlayerMove == 2 && iComputerMove == 3) // paper vs scissors
                    {
                        iWinner = 1; // computer wins
                    }

                    if (iPlayerMove == 3 && iComputerMove == 1) // scissors vs rock
                    {
                        iWinner = 1; // computer wins
                    }

                    if (iPlayerMove == 3 && iComputerMove == 2) // scissors vs paper
                    {
                        iWinner = 0; // player wins
                    }
                }
            }
        }

        Draw();
    }

    // Override this function with appropriate graphics being drawn as necessary
    public override void Draw()
    {
        m_pBackgroundTexture.DrawMid(0.5f, 0.5f);

        // hands are always drawn even if the buttons aren't, so update all of them now
        for (int i = 0; i < 4; i++)
        {
            m_pPlayerHandSprite[i].Update();
            m_pComputerHandSprite[i].Update();

            m_pPlayerHandSprite[i].Draw();
            m_pComputerHandSprite[i].Draw();
        }

        // If they are chosing a move - show the buttons
        if (iGameState == STATE_CHOSE_MOVE)
        {
            // draw the buttons
            for (int i = 0; i < 3; i++)
            {
                // draw the unlit version of the button, then the lit version over it if the mouse is over it
                m_pMoveButtonTexture[i,0].DrawMid(rMoveButton[i].Center());

                if (rMoveButton[i].Contains(PhantomUtil.GetCurrentMouseCoord()))
                {
                    m_pMoveButtonTexture[i,1].DrawMid(rMoveButton[i].Center());
                }
            }
        }

        // if they are seeing the results, draw the result text
        if (iGameState == STATE_SHOW_RESULT && iWinner > -1)
        {
            m_pResultTexture[iWinner].DrawMid(0.5f, 0.6f);
        }       
    }

    // Handles any input as needed
    public override void HandleInput()
    {
        base.HandleInput();

        PhantomPoint pMouse = PhantomUtil.GetCurrentMouseCoord();

        // change what we look for depending on the current game state
        // CHOSE_MOVE / DOING_PLAY / SHOW_RESULT
        if (iGameState == STATE_CHOSE_MOVE)
        {
            for (int i = 0; i < 3; i++)
            {
                if (rMoveButton[i].Contains(PhantomUtil.GetCurrentMouseCoord()) && Input.GetMouseButtonUp(0) )
                {
                    iPlayerMove = i + 1; // 1 = rock / 2 = paper / 3 = scissors
                    iComputerMove = UnityEngine.Random.Range(1,4); // generate a random between 1 and 3

                    // switch to the doing play state
                    iGameState = STATE_DOING_PLAY;

                    // queue up the default sprite moving up and down a bit
                    // PLAYER DEFAULT - NEED 3 MOVES UP AND 3 MOVES DOWN FOR THE SHAKING EFFECT
                    m_pPlayerHandSprite[0].QueueMove( PhantomUtil.PhantomGetTimeMS(), 
                                             new PhantomPoint(0.36f, 0.5f),
                                             new PhantomPoint(0.36f, 0.2f),
                                             500.0f );
                    m_pPlayerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 500.0f,
                                             new PhantomPoint(0.36f, 0.2f),
                                             new PhantomPoint(0.36f, 0.5f),
                                             500f);

                    m_pPlayerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 1000.0f,
                                            new PhantomPoint(0.36f, 0.5f),
                                            new PhantomPoint(0.36f, 0.2f),
                                            500.0f);
                    m_pPlayerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 1500.0f,
                                             new PhantomPoint(0.36f, 0.2f),
                                             new PhantomPoint(0.36f, 0.5f),
                                             500f);

                    m_pPlayerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 2000.0f,
                                            new PhantomPoint(0.36f, 0.5f),
                                            new PhantomPoint(0.36f, 0.2f),
                                            500.0f );
                    m_pPlayerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 2500.0f,
                                             new PhantomPoint(0.36f, 0.2f),
                                             new PhantomPoint(0.36f, 0.5f),
                                             500f);

                    // COMPUTER
                    m_pComputerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS(),
                                          new PhantomPoint(0.64f, 0.5f),
                                          new PhantomPoint(0.64f, 0.2f),
                                          500.0f);
                    m_pComputerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 500.0f,
                                             new PhantomPoint(0.64f, 0.2f),
                                             new PhantomPoint(0.64f, 0.5f),
                                             500f);

                    m_pComputerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 1000.0f,
                                            new PhantomPoint(0.64f, 0.5f),
                                            new PhantomPoint(0.64f, 0.2f),
                                            500.0f);
                    m_pComputerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 1500.0f,
                                             new PhantomPoint(0.64f, 0.2f),
                                             new PhantomPoint(0.64f, 0.5f),
                                             500f);

                    m_pComputerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 2000.0f,
                                            new PhantomPoint(0.64f, 0.5f),
                                            new PhantomPoint(0.64f, 0.2f),
                                            500.0f );
                    m_pComputerHandSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS() + 2500.0f,
                                             new PhantomPoint(0.64f, 0.2f),
                                             new PhantomPoint(0.64f, 0.5f),
                                             500f );

                    // queue up both default sprites to fade off over top of 
                    // the chosen hands

                    // now queue up the final new hand sprites to fade on to replace the default ones
                    // fade onscreen once the shaking moves (6 total moves in 3000 MS) have finished

                    // PLAYER
                    // PLAYER DEFAULT SIGN
                    m_pPlayerHandSprite[0].QueueFade(PhantomUtil.PhantomGetTimeMS() + 3950.0f,
                                              1.0f,
                                              0.0f,
                                              50.0f);
                    m_pPlayerHandSprite[iPlayerMove].QueueFade(PhantomUtil.PhantomGetTimeMS() + 3950.0f,
                                0.0f,
                                             1.0f,
                                             50.0f);

                    // COMPUTER PLAYER DEFAULT
                    m_pComputerHandSprite[0].QueueFade(PhantomUtil.PhantomGetTimeMS() + 3950.0f,
                                                 1.0f,
                                                 0.0f,
                                                 50.0f);
                    m_pComputerHandSprite[iComputerMove].QueueFade(PhantomUtil.PhantomGetTimeMS() + 3950.0f,
                                0.0f,
                                             1.0f,
                                             50.0f);

                
                }
            }
               
        }
        else if (iGameState == STATE_SHOW_RESULT)
        {
            if (Input.GetMouseButtonUp(0))
            {
                // set fade levels back appropriatley so the hands show up right away
                for (int i = 0; i < 4; i++)
                {
                    m_pPlayerHandSprite[i].SetFadeLevel(0.0f);
                    m_pComputerHandSprite[i].SetFadeLevel(0.0f);
                }

                // build back up
                // initial setup - display fist
                m_pPlayerHandSprite[0].SetFadeLevel(1.0f);
                m_pComputerHandSprite[0].SetFadeLevel(1.0f);

                iGameState = STATE_CHOSE_MOVE;
            }
        }
    }
}
