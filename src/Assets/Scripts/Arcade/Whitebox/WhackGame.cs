using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Whack-a-mole game with three rows of four pop-up objects, played in three states: start screen,
/// a 60-second round, and an end popup. Each object repeatedly rises and falls through its own
/// queued sprite actions. A click on a fully raised object scores its tile value, which can push
/// the score below zero.
/// </summary>
public class WhackGame : Base2DGame
{
    /// <summary>
    /// These values double as tile indices. GetNewPopupType picks one, SetCurrentTile shows it, and
    /// HandleInput reads it back through GetCurrentTile to score the hit. They must keep the tile
    /// order of m_pPopupTilemap: good objects 0-3, then the bad-object texture added after them as
    /// 4-7.
    /// </summary>
    protected const int POSITIVE_1  = 0;
    protected const int POSITIVE_5  = 1;
    protected const int POSITIVE_10 = 2;
    protected const int POSITIVE_25 = 3;
    protected const int NEGATIVE_1 = 4;
    protected const int NEGATIVE_5 = 5;
    protected const int NEGATIVE_10 = 6;
    protected const int NEGATIVE_25 = 7;

	protected bool bShowingStartScreen;
	protected bool bShowingEndScreen;

    protected int iPlayerScore;

    protected int iGameTimer;

	protected PhantomTexture m_pStartScreenTexture;
	public Texture2D gfxStartScreen;

    // Custom graphics
    protected PhantomTexture m_pBackgroundTexture;
    public Texture2D gfxBackground;

    // row background
    public Texture2D gfxRowBack;

    // row foreground
    public Texture2D gfxRowFront;

    // end of game popup
    public Texture2D gfxEndPopup;
    
    // good objects / bad objects
    public Texture2D gfxGoodObjects;
    public Texture2D gfxBadObjects;

    // whack animation
    public Texture2D gfxWhackAnim;

    protected PhantomRect[] rWhackRow = new PhantomRect[3];
    protected PhantomPoint[,] pDownPosition = new PhantomPoint[3, 4];
    protected PhantomPoint[,] pUpPosition = new PhantomPoint[3, 4];

    protected PhantomTexture m_pRowBackground;
    protected PhantomTexture m_pRowForeground;

    // good popups | bad popups

    protected PhantomTileMap m_pPopupTilemap;
    protected PhantomSprite[,] m_pWhackObjectSprite = new PhantomSprite[3, 4] { { null, null, null, null }, { null, null, null, null }, { null, null, null, null } };

    protected PhantomTileMap m_pWhackTilemap;
    protected PhantomSprite m_pWhackSprite;

    // score, timer, end score
    protected PhantomSprite m_pScoreSprite;
    protected PhantomSprite m_pGameTimerSprite;
    protected PhantomSprite m_pEndScoreSprite;
  
	protected PhantomTexture m_pResultTexture;
	
  
    public WhackGame()
    {

    }

    // Standard function to init - just calls the other init functions in the proper order
    public override void Init()
    {
        // InitCoords must run before InitGraphics, which places every object sprite at
        // pDownPosition.
        InitGameVariables();
        InitCoords();
        InitGraphics();
        InitSounds();
    }

    public override void InitGameVariables()
    {
        base.InitGameVariables();

		bShowingStartScreen = true;
		bShowingEndScreen = false;
    }

    public void InitCoords()
    {
        rWhackRow[0] = new PhantomRect(0.1f, 0.25f, 0.8f, 0.25f);
        rWhackRow[1] = new PhantomRect(0.1f, 0.50f, 0.8f, 0.25f);
        rWhackRow[2] = new PhantomRect(0.1f, 0.75f, 0.8f, 0.25f);

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Distribute x positions evenly across the x range of the row
                // Down position is below the row's center, up position above it
                pDownPosition[i,j] = new PhantomPoint(0.2f + j * 0.2f, rWhackRow[i].Center().y + 0.15f);
                // Columns sit at x = 0.2, 0.4, 0.6 and 0.8. The object travels 0.3 between its
                // down and up points.
                pUpPosition[i,j] = new PhantomPoint(0.2f + j * 0.2f, rWhackRow[i].Center().y - 0.15f);
            }
        }
    }

    // Takes the specifed graphics and scales them as necessary
    public override void InitGraphics()
    {
        base.InitGraphics();

		m_pStartScreenTexture = new PhantomTexture(gfxStartScreen, 0.8f, 1.0666667f);
        m_pBackgroundTexture = new PhantomTexture(gfxBackground, 0.8f, 1.0666667f);
        m_pRowBackground = new PhantomTexture(gfxRowBack);
        m_pRowForeground = new PhantomTexture(gfxRowFront);

        // Texture / per width / per height / index width / index height / num x tiles / num y tiles / tile to use / texture width / texture height
        m_pPopupTilemap = new PhantomTileMap(gfxGoodObjects, 0.125f, (16.0f / 45.0f), 128f, 256f, 4, 1, 0, 512f, 256f);
        // Appended after the four good tiles, so its tiles answer to the NEGATIVE_* indices.
        m_pPopupTilemap.AddTexture(gfxBadObjects, 4, 1, 512f, 256f);

        // Randomize the sprites as we create them initially
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                m_pWhackObjectSprite[i, j] = new PhantomSprite( m_pPopupTilemap );

                m_pWhackObjectSprite[i,j].SetMidPosition(pDownPosition[i,j]);

                m_pWhackObjectSprite[i, j].SetCurrentTile(GetNewPopupType());
            }
        }
        
        // create player's score sprite
        // create timer sprite

        m_pScoreSprite = new PhantomSprite(string.Empty, m_pFontArial);
        m_pScoreSprite.SetTextColor(new PhantomColor(0.0f, 0.0f, 0.0f, 1.0f));
        m_pScoreSprite.SetScale(2.0f);

        m_pScoreSprite.SetMidPosition(0.35f, 0.05f);

        m_pWhackTilemap = new PhantomTileMap(gfxWhackAnim, 0.1f, (16.0f / 90.0f), 128.0f, 128.0f, 4, 1, 0, 512f, 128f);
        m_pWhackSprite = new PhantomSprite(m_pWhackTilemap);

        m_pGameTimerSprite = new PhantomSprite(string.Empty, m_pFontArial);
        m_pGameTimerSprite.SetTextColor(new PhantomColor(0.0f, 0.0f, 0.0f, 1.0f));
        m_pGameTimerSprite.SetScale(1.5f);

        m_pGameTimerSprite.SetMidPosition(0.65f, 0.05f);

        m_pResultTexture = new PhantomTexture(gfxEndPopup, 0.4f, (16.0f / 45.0f));
        m_pEndScoreSprite = new PhantomSprite( string.Empty, m_pFontArial);
        m_pEndScoreSprite.SetTextColor(new PhantomColor(0.0f, 0.0f, 0.0f, 1.0f));
        m_pEndScoreSprite.SetScale(2.5f);

        m_pEndScoreSprite.SetMidPosition(0.5f, 0.55f);
    }

    // Standard function to init - currently not used and may be removed in the future
    public override void InitSounds()
    {
        base.InitSounds();
    }

    public override void UpdateGame()
    {
        if (!bShowingStartScreen && !bShowingEndScreen )
        {
            // Update each sprite
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Queue up new actions for the sprite when the action queue is empty
                    if (m_pWhackObjectSprite[i, j].ActionsComplete())
                    {
                        m_pWhackObjectSprite[i, j].SetCurrentTile(GetNewPopupType());

                        float fStartTime = PhantomUtil.PhantomGetTimeMS();
                        // The object waits 5-12 s before rising, then stays up 0.5-2.5 s before
                        // dropping.
                        fStartTime += UnityEngine.Random.Range(5000f, 12000.0f);
                        m_pWhackObjectSprite[i, j].QueueMove(fStartTime, pDownPosition[i,j], pUpPosition[i,j], 125f);

                        // Have them move back down
                        fStartTime += UnityEngine.Random.Range(500f,2500f);
                        m_pWhackObjectSprite[i, j].QueueMove(fStartTime, pUpPosition[i,j], pDownPosition[i,j], 125f);
                    }
                }
            }

            // Game timer
            if (m_pGameTimerSprite.ActionsComplete() )
            {
                iGameTimer--;
                if (iGameTimer > 0)
                {
                    m_pGameTimerSprite.QueueChangeText(PhantomUtil.PhantomGetTimeMS() + 1000.0f, "TIMER: " + (iGameTimer - 1).ToString());
                }

                if (iGameTimer == 0)
                {
                    // SWITCH TO THE END SCREEN
                    bShowingEndScreen = true;

                    // Add a 1 second delay to prevent an immediate click-through
                    m_pGameTimerSprite.QueueDummyAction(PhantomUtil.PhantomGetTimeMS(), 1000.0f);
                }
            }
        }

        Draw();
    }

    // Override this function with appropriate graphics being drawn as necessary
    public override void Draw()
    {
        int i = 0;

		// While the start screen shows, nothing below runs, including the sprite Update calls.
		if (bShowingStartScreen)
		{
			DrawStartScreen();
			return;
		}

        // draw the whole game image
        m_pBackgroundTexture.DrawMid(0.5f, 0.5f);

        // for each of the 3 rows:
        // draw the row background
        // then draw the row's 4 objects
        // then draw the row foreground so the objects show through the holes as they come up
        // DRAW ROW BACKGROUND 1 - all columns of it

        m_pRowBackground.Draw(rWhackRow[0]);
        
        // draw row 1 objects
        for (i = 0; i < 4; i++)
        {
            m_pWhackObjectSprite[0, i].Update();
            m_pWhackObjectSprite[0, i].Draw();
        }

        // draw row 1 foreground
        m_pRowForeground.Draw(rWhackRow[0]);


        // draw row 2 background
        m_pRowBackground.Draw(rWhackRow[1]);

        // draw row 2 objects
        for (i = 0; i < 4; i++)
        {
            m_pWhackObjectSprite[1, i].Update();
            m_pWhackObjectSprite[1, i].Draw();
        }

        // draw row 2 foreground
        m_pRowForeground.Draw(rWhackRow[1]);

        // draw row 3 background
        m_pRowBackground.Draw(rWhackRow[2]);

        // draw row 3 objects
        for (i = 0; i < 4; i++)
        {
            m_pWhackObjectSprite[2, i].Update();
            m_pWhackObjectSprite[2, i].Draw();
        }

        // draw row 3 foreground
        m_pRowForeground.Draw(rWhackRow[2]);

        // DRAW THE WHACK ANIMATION SPRITE
        // UPDATE DOES ITS OWN UP/DOWN
        m_pWhackSprite.Update();
        // The whack sprite is drawn only while its queue still holds the animation or its 96 ms
        // dummy action. Otherwise it stays hidden.
        if (!m_pWhackSprite.ActionsComplete())
        {
            m_pWhackSprite.Draw();
        }

        // draw the score in the corner - "SCORE: (score)"
        m_pScoreSprite.SetText( "SCORE: " + iPlayerScore.ToString() );

        m_pScoreSprite.Update();
        m_pScoreSprite.Draw();

        // Draw the timer in the corner
        m_pGameTimerSprite.Update();
        m_pGameTimerSprite.Draw();


        // IF SHOWING THE END POPUP - show it and the score in it
        if (bShowingEndScreen)
        {
            m_pResultTexture.DrawMid(0.5f, 0.5f);

            m_pEndScoreSprite.SetText( iPlayerScore.ToString() );
            m_pEndScoreSprite.Update();
            m_pEndScoreSprite.Draw();
        }       
    }

    // Handles any input as needed
    public override void HandleInput()
    {
        base.HandleInput();
        PhantomPoint pMouse = PhantomUtil.GetCurrentMouseCoord();

        if (bShowingStartScreen)
        {
            // Starting a round on button release, while gameplay hits use button down, keeps the
            // click that starts the game from also counting as a whack.
            if (Input.GetMouseButtonUp(0) )
            {
                // switch to gameplay
                // Init the game - clear the timer queue, etc
                bShowingStartScreen = false;
                bShowingEndScreen = false;

                // init initial timer setup
                iGameTimer = 60;
                // Clearing the queues drops any actions left from the previous round before the
                // new 60-second count and pop-up cycles are queued.
                m_pGameTimerSprite.ClearActionsQueue();
                m_pGameTimerSprite.SetText("TIMER: " + iGameTimer.ToString() );

                m_pGameTimerSprite.QueueChangeText(PhantomUtil.PhantomGetTimeMS() + 1000.0f, "TIMER: " + (iGameTimer - 1).ToString());

                iPlayerScore = 0;

                // Set all the tile sprites off moving in their random fashion
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        float fStartTime = PhantomUtil.PhantomGetTimeMS();
                        // The first rise comes sooner (0.5-5 s) than later ones so the round opens
                        // quickly.
                        fStartTime += UnityEngine.Random.Range(500f, 5000.0f);
                        m_pWhackObjectSprite[i, j].ClearActionsQueue();
                        m_pWhackObjectSprite[i, j].SetMidPosition(pDownPosition[i, j]);
                        m_pWhackObjectSprite[i, j].QueueMove(fStartTime, pDownPosition[i, j], pUpPosition[i, j], 125f);

                        // Have them move back down
                        fStartTime += UnityEngine.Random.Range(1000f, 2000f);
                        m_pWhackObjectSprite[i, j].QueueMove(fStartTime, pUpPosition[i, j], pDownPosition[i, j], 125f);
                    }
                }

            }
        }
        else if (bShowingEndScreen)
        {
            // only allow progression if the game timer has NOT changed and the last button press wasn't in the last second
            if (Input.GetMouseButtonUp(0) && m_pGameTimerSprite.ActionsComplete() )
            {
                // return to start
                bShowingEndScreen = false;
                bShowingStartScreen = true;
            }

        }
        else
        {
            // we are showing one of the gameplay screens
            // when they click any of the buttons - see if it contains the mouse and it is at the top position
            // remember the ones lower on the screen are in front of the ones above (rows are drawn TOP to BOTTOM)
            // find whether the mouse is in ANY of the rects of FUNCTIONAL TILES 
            // starting from the BOTTOM row up

			bool bFoundFinal = false;
            // The bottom row is searched first because lower rows are drawn over upper ones. The
            // search stops at the first raised object under the cursor even without a press, so an
            // object hidden behind it can never be hit through it.
            for (int i = 2; !bFoundFinal && i >= 0; i--)
            {
                for (int j = 0; !bFoundFinal && j < 4; j++)
                {
                    // Exact float equality means only an object resting at its up point counts. An
                    // object still moving up or down cannot be hit.
                    if (m_pWhackObjectSprite[i, j].GetMidPosition().y == pUpPosition[i, j].y)
                    {
                        // Create a rect with the top position as its center point
                        // then check its containment
                        PhantomRect rBound = PhantomUtil.CreateRectFromCenterCoord(pUpPosition[i, j].x, pUpPosition[i, j].y, 0.1f, (16.0f / 45.0f));

                        if (rBound.Contains(pMouse))
                        {
                            bFoundFinal = true;

                            if (Input.GetMouseButtonDown(0))
                            {
                                // If we're pressing the mouse - 
                                // either incrementing or decrementing the score as needed
                                // then reset the object to being down and start a sprite action to give it something to do
                                switch (m_pWhackObjectSprite[i, j].GetCurrentTile())
                                {
                                    case POSITIVE_1:
                                        iPlayerScore++;
                                        break;
                                    case POSITIVE_5:
                                        iPlayerScore += 5;
                                        break;
                                    case POSITIVE_10:
                                        iPlayerScore += 10;
                                        break;
                                    case POSITIVE_25:
                                        iPlayerScore += 25;
                                        break;
                                    case NEGATIVE_1:
                                        iPlayerScore -= 1;
                                        break;
                                    case NEGATIVE_5:
                                        iPlayerScore -= 5;
                                        break;
                                    case NEGATIVE_10:
                                        iPlayerScore -= 10;
                                        break;
                                    case NEGATIVE_25:
                                        iPlayerScore -= 25;
                                        break;

                                }
                                // Reset the object to be at its down position with its queue of movements
                                m_pWhackObjectSprite[i, j].ClearActionsQueue();
                                // The one-second dummy action keeps ActionsComplete false, so
                                // UpdateGame waits that long before giving this slot a new type
                                // and cycle. Moving the object down also stops it being hit twice.
                                m_pWhackObjectSprite[i, j].QueueDummyAction(PhantomUtil.PhantomGetTimeMS(), 1000.0f);
                                m_pWhackObjectSprite[i, j].SetMidPosition(pDownPosition[i, j]);

                                // Set up the whack sprite to play its animation at the coordinates used
                                m_pWhackSprite.ClearActionsQueue();
                                m_pWhackSprite.SetMidPosition(pMouse);

                                // Play the whack animation for the appropriate time
                                m_pWhackSprite.QueueTileMapAnimation(PhantomUtil.PhantomGetTimeMS(), 0, 3, 32f);
                                m_pWhackSprite.QueueDummyAction(PhantomUtil.PhantomGetTimeMS(), 32.0f * 3);
                            }
                        }
                    }
                }
            }
        }
        
    }

    // Draws the start screen
    public void DrawStartScreen()
    {
        m_pStartScreenTexture.DrawMid(0.5f, 0.5f);
    }

    // Gets the new popup type - a weighted random pick of the popups
    public int GetNewPopupType()
    {
        // Make the list from which to randomize
        PhantomArrayList<int> arrPopupList = new PhantomArrayList<int>();
        // Each call builds a new 30-entry list, so the pick needs no state between calls.
        arrPopupList.Clear();

        // The number of entries of each type sets how likely it is
        // positive 1 / negative 1
        arrPopupList.Add(POSITIVE_1);
        arrPopupList.Add(POSITIVE_1);
        arrPopupList.Add(POSITIVE_1);
        arrPopupList.Add(POSITIVE_1);
        arrPopupList.Add(POSITIVE_1);
        arrPopupList.Add(POSITIVE_1);
        arrPopupList.Add(POSITIVE_1);
        arrPopupList.Add(POSITIVE_1);

        arrPopupList.Add(NEGATIVE_1);
        arrPopupList.Add(NEGATIVE_1);
        arrPopupList.Add(NEGATIVE_1);
        arrPopupList.Add(NEGATIVE_1);

        // positive 5 / negative 5
        arrPopupList.Add(POSITIVE_5);
        arrPopupList.Add(POSITIVE_5);
        arrPopupList.Add(POSITIVE_5);
        arrPopupList.Add(POSITIVE_5);
        arrPopupList.Add(POSITIVE_5);
        arrPopupList.Add(POSITIVE_5);

        arrPopupList.Add(NEGATIVE_5);
        arrPopupList.Add(NEGATIVE_5);
        arrPopupList.Add(NEGATIVE_5);

        // positive 10 / negative 10
        arrPopupList.Add(POSITIVE_10);
        arrPopupList.Add(POSITIVE_10);
        arrPopupList.Add(POSITIVE_10);
        arrPopupList.Add(POSITIVE_10);

        arrPopupList.Add(NEGATIVE_10);
        arrPopupList.Add(NEGATIVE_10);


        // positive 25 / negative 25
        arrPopupList.Add(POSITIVE_25);
        arrPopupList.Add(POSITIVE_25);

        arrPopupList.Add(NEGATIVE_25);

        // Randomize the list

        arrPopupList.Shuffle();

        // Return the 0th element of the list
        return arrPopupList[0];
    }
}
