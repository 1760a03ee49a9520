/*
 * Runs a 10 by 10 minesweeper round as a small state machine driven by three flags: start screen,
 * difficulty popup and end-game popup, with the grid game being the state when none is set.
 * HandleInput moves between states on left-button release and owns every change to the bomb and
 * dug grids. Draw, called from UpdateGame, only reads those grids and steps the sprite animations
 * each frame. Choosing a difficulty fixes the bomb count, clears both grids and places bombs at
 * random; each safe dig shows its neighbour count, and digging a bomb or every safe tile fades in
 * an end popup.
 */
using System;
using UnityEngine;

public class Minesweep : Base2DGame
{
    /// <summary>
    /// Difficulty values are the values iDifficulty takes, and they also index rDifficultyButton
    /// and the first dimension of m_pDifficultyButtonTexture.
    /// </summary>
    protected const int DIFFICULTY_EASY   = 0;
    protected const int DIFFICULTY_MEDIUM = 1;
    protected const int DIFFICULTY_HARD   = 2;
    protected const int DIFFICULTY_INSANE = 3;

    public    bool            bIsStandAlone;

    /// <summary>
    /// HandleInput sets at most one of these three flags at a time; when all are false the grid is
    /// being played.
    /// </summary>
    protected bool            bShowingStartScreen;
    protected bool            bShowingDifficultyPopup;
    protected bool            bShowingEndGamePopup;
    protected int             iDifficulty;
    /// <summary>
    /// Set from iDifficulty to 5, 15, 25 or 40, so at most 40 of the 100 cells hold a bomb and
    /// random placement always finds a free cell.
    /// </summary>
    protected int             iNumberOfBombs;
    /// <summary>
    /// Counts safe tiles dug this round; the round is won when this plus iNumberOfBombs reaches
    /// 100, e.g. 95 safe digs on easy.
    /// </summary>
    protected int             iNumberChosenSpots;
    /// <summary>
    /// Draw, HandleInput and GetBombTouchCount index both grids as [col, row]; the reset loops use
    /// [r, c], which covers the same cells because the grid is square.
    /// </summary>
    protected bool[,]         bSpotHasBomb = new bool[ 10, 10 ];
    protected bool[,]         bSpotHasBeenChosen = new bool[ 10, 10 ];

    protected PhantomTexture  m_pStartScreenTexture;
    protected PhantomTexture  m_pGameBackgroundTexture;
    protected PhantomTexture  m_pDifficultyPopupTexture;
    protected PhantomSprite   m_pDifficultyPopupSprite;
    /// <summary>
    /// Hit areas for the four buttons in a 2 by 2 layout: columns at x 0.39 and 0.51, rows at y
    /// 0.45 and 0.55, each 0.1 by 0.0889.
    /// </summary>
    protected PhantomRect[]   rDifficultyButton = new PhantomRect[ 4 ];
    /// <summary>
    /// Second index 0 is the idle button image and 1 the hover image drawn over it, cut from the
    /// upper and lower halves of gfxDifficultyButtons.
    /// </summary>
    protected PhantomTexture[,] m_pDifficultyButtonTexture = new PhantomTexture[ 4, 2 ];
    protected PhantomTexture  m_pGameTileTexture;
    protected PhantomTexture  m_pTileDugTexture;
    protected PhantomTexture  m_pBombTexture;
    protected PhantomTexture  m_pDigCursor;
    /// <summary>
    /// One number sprite per cell, kept invisible at fade 0 until that cell is dug safely.
    /// </summary>
    protected PhantomSprite[,] m_pTileCounterSprite = new PhantomSprite[ 10, 10 ];
    protected PhantomFont     m_pNumbersFont;
    /// <summary>
    /// Index 0 is faded in on a loss and index 1 on a win.
    /// </summary>
    protected PhantomTexture[] m_pEndGamePopupTexture = new PhantomTexture[ 2 ];
    protected PhantomSprite[] m_pEndGamePopupSprite = new PhantomSprite[ 2 ];

    public    Texture2D       gfxStartScreen;
    public    Texture2D       gfxDifficultyPopup;
    public    Texture2D       gfxDifficultyButtons;
    public    Texture2D       gfxGameBackground;
    public    Texture2D       gfxGameGridAtlas;
    public    Texture2D       gfxDigCursor;
    public    Texture2D       gfxEndGamePopups;
    public    Texture2D       fontNumbers;

    public                    Minesweep()
    {
    }

    /// <summary>
    /// Builds the state flags first, then the hit rectangles, then textures and sprites;
    /// InitGraphics reads the public Texture2D fields, so those must be assigned before Init runs.
    /// </summary>
    public override void      Init()
    {
        InitGameVariables();
        InitCoords();
        InitGraphics();
        InitSounds();
    }

    public override void      InitGameVariables()
    {
        base.InitGameVariables();

        // A fresh instance opens on the start screen; the grids stay all false until a difficulty
        // is chosen.
        bShowingStartScreen = true;
        bShowingDifficultyPopup = false;
        bShowingEndGamePopup = false;
    }

    public              void  InitCoords()
    {
        rDifficultyButton[ DIFFICULTY_EASY ] = new PhantomRect( 0.39f, 0.45f, 0.1f, 0.08888889f );
        rDifficultyButton[ DIFFICULTY_MEDIUM ] = new PhantomRect( 0.51f, 0.45f, 0.1f, 0.08888889f );
        rDifficultyButton[ DIFFICULTY_HARD ] = new PhantomRect( 0.39f, 0.55f, 0.1f, 0.08888889f );
        rDifficultyButton[ DIFFICULTY_INSANE ] = new PhantomRect( 0.51f, 0.55f, 0.1f, 0.08888889f );
    }

    public override void      InitGraphics()
    {
        base.InitGraphics();

        m_pStartScreenTexture = new PhantomTexture( gfxStartScreen, 0.8f, 1.0666667f );
        m_pGameBackgroundTexture = new PhantomTexture( gfxGameBackground, 0.8f, 1.0666667f );

        m_pDifficultyPopupTexture = new PhantomTexture( gfxDifficultyPopup, 0.4f, 0.35555556f );
        m_pDifficultyPopupSprite = new PhantomSprite( m_pDifficultyPopupTexture );
        m_pDifficultyPopupSprite.SetMidPosition( 0.5f, 0.5f );

        m_pDifficultyButtonTexture[ DIFFICULTY_EASY, 0 ] = new PhantomTexture( gfxDifficultyButtons, 0.1f, 0.08888889f, new PhantomRect( 0f, 0f, 0.25f, 0.5f ) );
        m_pDifficultyButtonTexture[ DIFFICULTY_EASY, 1 ] = new PhantomTexture( gfxDifficultyButtons, 0.1f, 0.08888889f, new PhantomRect( 0f, 0.5f, 0.25f, 0.5f ) );
        m_pDifficultyButtonTexture[ DIFFICULTY_MEDIUM, 0 ] = new PhantomTexture( gfxDifficultyButtons, 0.1f, 0.08888889f, new PhantomRect( 0.25f, 0f, 0.25f, 0.5f ) );
        m_pDifficultyButtonTexture[ DIFFICULTY_MEDIUM, 1 ] = new PhantomTexture( gfxDifficultyButtons, 0.1f, 0.08888889f, new PhantomRect( 0.25f, 0.5f, 0.25f, 0.5f ) );
        m_pDifficultyButtonTexture[ DIFFICULTY_HARD, 0 ] = new PhantomTexture( gfxDifficultyButtons, 0.1f, 0.08888889f, new PhantomRect( 0.5f, 0f, 0.25f, 0.5f ) );
        m_pDifficultyButtonTexture[ DIFFICULTY_HARD, 1 ] = new PhantomTexture( gfxDifficultyButtons, 0.1f, 0.08888889f, new PhantomRect( 0.5f, 0.5f, 0.25f, 0.5f ) );
        m_pDifficultyButtonTexture[ DIFFICULTY_INSANE, 0 ] = new PhantomTexture( gfxDifficultyButtons, 0.1f, 0.08888889f, new PhantomRect( 0.75f, 0f, 0.25f, 0.5f ) );
        m_pDifficultyButtonTexture[ DIFFICULTY_INSANE, 1 ] = new PhantomTexture( gfxDifficultyButtons, 0.1f, 0.08888889f, new PhantomRect( 0.75f, 0.5f, 0.25f, 0.5f ) );

        // The grid atlas is split into quarters: bomb at offset (0, 0), dug tile at (0, 0.5),
        // plain tile at (0.5, 0); each is drawn 0.05 by 0.0889, the same size as a tile hit
        // rectangle.
        m_pGameTileTexture = new PhantomTexture( gfxGameGridAtlas, 0.05f, 0.08888889f, new PhantomRect( 0.5f, 0f, 0.5f, 0.5f ) );
        m_pTileDugTexture = new PhantomTexture( gfxGameGridAtlas, 0.05f, 0.08888889f, new PhantomRect( 0f, 0.5f, 0.5f, 0.5f ) );
        m_pBombTexture = new PhantomTexture( gfxGameGridAtlas, 0.05f, 0.08888889f, new PhantomRect( 0f, 0f, 0.5f, 0.5f ) );

        m_pDigCursor = new PhantomTexture( gfxDigCursor, 0.05f, 0.08888889f );

        // Digits 0 to 9 are registered, each with width 32, which covers any neighbour count from
        // 0 to 8.
        m_pNumbersFont = new PhantomFont( fontNumbers, 32, 32, 10, 512f, 32f );
        m_pNumbersFont.AddCharacter( '0', 32 );
        m_pNumbersFont.AddCharacter( '1', 32 );
        m_pNumbersFont.AddCharacter( '2', 32 );
        m_pNumbersFont.AddCharacter( '3', 32 );
        m_pNumbersFont.AddCharacter( '4', 32 );
        m_pNumbersFont.AddCharacter( '5', 32 );
        m_pNumbersFont.AddCharacter( '6', 32 );
        m_pNumbersFont.AddCharacter( '7', 32 );
        m_pNumbersFont.AddCharacter( '8', 32 );
        m_pNumbersFont.AddCharacter( '9', 32 );

        // Counter sprites start with empty text and fully faded; HandleInput sets their text and
        // fades them in on a safe dig.
        for( int r = 0; r < 10; r++ ) {
            for( int c = 0; c < 10; c++ ) {
                m_pTileCounterSprite[ r, c ] = new PhantomSprite( string.Empty, m_pNumbersFont );
                m_pTileCounterSprite[ r, c ].SetFadeLevel( 0 );
            }
        }

        // Loss and win popups come from the upper and lower halves of one image and stay invisible
        // at fade 0 until HandleInput queues a 1500 ms fade-in.
        m_pEndGamePopupTexture[ 0 ] = new PhantomTexture( gfxEndGamePopups, 0.4f, 0.35555556f, new PhantomRect( 0f, 0f, 1f, 0.5f ) );
        m_pEndGamePopupTexture[ 1 ] = new PhantomTexture( gfxEndGamePopups, 0.4f, 0.35555556f, new PhantomRect( 0f, 0.5f, 1f, 0.5f ) );

        m_pEndGamePopupSprite[ 0 ] = new PhantomSprite( m_pEndGamePopupTexture[ 0 ] );
        m_pEndGamePopupSprite[ 1 ] = new PhantomSprite( m_pEndGamePopupTexture[ 1 ] );
        m_pEndGamePopupSprite[ 0 ].SetMidPosition( 0.5f, 0.5f );
        m_pEndGamePopupSprite[ 1 ].SetMidPosition( 0.5f, 0.5f );
        m_pEndGamePopupSprite[ 0 ].SetFadeLevel( 0f );
        m_pEndGamePopupSprite[ 1 ].SetFadeLevel( 0f );
    }

    public override void      InitSounds()
    {
        base.InitSounds();
    }

    /// <summary>
    /// Only drawing happens here; every state change happens in HandleInput.
    /// </summary>
    public override void      UpdateGame()
    {
        Draw();
    }

    public override void      Draw()
    {
        int     row = 0, col = 0;

        if( bShowingStartScreen ) {
            DrawStartScreen();
        }
        else if( bShowingDifficultyPopup ) {
            // The game background stays behind the popup while the popup scales in.
            m_pGameBackgroundTexture.DrawMid( 0.5f, 0.5f );

            m_pDifficultyPopupSprite.Update();
            m_pDifficultyPopupSprite.Draw();

            // Buttons appear only after the 250 ms scale-in queued by HandleInput finishes, which
            // is the same ActionsComplete gate that HandleInput uses for clicks.
            if( m_pDifficultyPopupSprite.ActionsComplete() ) {
                for( int i = 0; i < 4; i++ ) {
                    m_pDifficultyButtonTexture[ i, 0 ].DrawMid( rDifficultyButton[ i ].Center() );
                    // The hover image is drawn on top of the idle one rather than replacing it.
                    if( rDifficultyButton[ i ].Contains( PhantomUtil.GetCurrentMouseCoord() ) )
                        m_pDifficultyButtonTexture[ i, 1 ].DrawMid( rDifficultyButton[ i ].Center() );
                }
            }
        }
        else { // this is the game
            m_pGameBackgroundTexture.DrawMid( 0.5f, 0.5f );

            bool bTouchedTile = false;
            for( col = 0; col < 10; col++ ) {
                for( row = 0; row < 10; row++ ) {
                    // Tile layout is shared with HandleInput: column c at x = 0.2 + 0.06c and row
                    // r at y = 0.025 + 0.095r, so tile (9, 9) starts at (0.74, 0.88). The gaps of
                    // 0.01 and about 0.006 keep the rectangles from overlapping, and any change
                    // here needs the same change in HandleInput.
                    PhantomRect rTouchSelect = new PhantomRect( 0f, 0f, 0.05f, 0.08888889f );
                    rTouchSelect.x = 0.2f + ( col * 0.06f );
                    rTouchSelect.y = 0.025f + ( row * 0.095f );

                    m_pGameTileTexture.DrawMid( rTouchSelect.Center() );

                    // Dug tiles get the dug image and their count sprite, which is moved to the
                    // tile centre every frame.
                    if( bSpotHasBeenChosen[ col, row ] == true ) {
                        m_pTileDugTexture.DrawMid( rTouchSelect.Center() );
                        m_pTileCounterSprite[ col, row ].SetMidPosition( rTouchSelect.Center() );
                        m_pTileCounterSprite[ col, row ].Update();
                        m_pTileCounterSprite[ col, row ].Draw();
                    }
                    else
                        if( rTouchSelect.Contains( PhantomUtil.GetCurrentMouseCoord() ) )
                        bTouchedTile = true;

                    // Once an end popup is showing, every bomb is revealed, including bombs that
                    // were never dug.
                    if( bShowingEndGamePopup && bSpotHasBomb[ col, row ] )
                        m_pBombTexture.DrawMid( rTouchSelect.Center() );
                }
            }

            // The dig cursor is drawn at the mouse only during play and only while it hovers an
            // undug tile.
            if( bShowingEndGamePopup == false )
                if( bTouchedTile ) m_pDigCursor.DrawMid( PhantomUtil.GetCurrentMouseCoord() );

            // Both popups are updated and drawn every frame; at fade 0 they stay invisible until a
            // fade is queued.
            m_pEndGamePopupSprite[ 0 ].Update();
            m_pEndGamePopupSprite[ 0 ].Draw();
            m_pEndGamePopupSprite[ 1 ].Update();
            m_pEndGamePopupSprite[ 1 ].Draw();
        }
    }

    public override void      HandleInput()
    {
        base.HandleInput();

        int     row = 0, col = 0;

        PhantomPoint pCurrentMouseCoord = PhantomUtil.GetCurrentMouseCoord();

        if( bShowingStartScreen ) {
            // Any left-button release on the start screen opens the difficulty popup.
            if( Input.GetMouseButtonUp( 0 ) ) {
                if( !bIsStandAlone ) {
                    PhantomRect rBackButton = new PhantomRect( 0.1f, 0.9f, 0.05f, 0.05f );
                    if( rBackButton.Contains( pCurrentMouseCoord ) ) {
                    }
                }

                bShowingStartScreen = false;
                bShowingDifficultyPopup = true;
                // The popup restarts from scale 0 and grows to 1 over 250 ms starting now.
                m_pDifficultyPopupSprite.SetFadeLevel( 1f );
                m_pDifficultyPopupSprite.SetScale( 0 );
                m_pDifficultyPopupSprite.QueueScale( PhantomUtil.PhantomGetTimeMS(), 0, 1f, 250 );
            }
        }
        else if( bShowingDifficultyPopup ) {
            for( int i = 0; i < 4; i++ ) {
                // Clicks are ignored until the popup's scale-in finishes; GetMouseButtonUp is true
                // only on the frame the button is released.
                if( rDifficultyButton[ i ].Contains( pCurrentMouseCoord ) && Input.GetMouseButtonUp( 0 ) && m_pDifficultyPopupSprite.ActionsComplete() ) {
                    iDifficulty = i;
                    bShowingDifficultyPopup = false;
                    // Drops any queued popup actions and hides the popup before play starts.
                    m_pDifficultyPopupSprite.ClearActionsQueue();
                    m_pDifficultyPopupSprite.SetFadeLevel( 0 );

                    switch( iDifficulty ) {
                        case DIFFICULTY_EASY:
                            iNumberOfBombs = 5;
                            break;
                        case DIFFICULTY_MEDIUM:
                            iNumberOfBombs = 15;
                            break;
                        case DIFFICULTY_HARD:
                            iNumberOfBombs = 25;
                            break;
                        case DIFFICULTY_INSANE:
                            iNumberOfBombs = 40;
                            break;
                    }

                    // Each new round clears both grids and hides every count sprite before bombs
                    // are placed, so nothing carries over from the previous round.
                    iNumberChosenSpots = 0;
                    for( int r = 0; r < 10; r++ ) {
                        for( int c = 0; c < 10; c++ ) {
                            bSpotHasBomb[ r, c ] = false;
                            bSpotHasBeenChosen[ r, c ] = false;
                            m_pTileCounterSprite[ r, c ].SetFadeLevel( 0 );
                        }
                    }

                    // A cell that already holds a bomb is redrawn until a free one is found; with
                    // at most 40 bombs, at least 60 cells remain free. Integer Random.Range
                    // excludes 10, which gives indices 0 to 9.
                    for( int bomb = 0; bomb < iNumberOfBombs; bomb++ ) {
                        int     rr = UnityEngine.Random.Range( 0, 10 ), cr = UnityEngine.Random.Range( 0, 10 );
                        while( bSpotHasBomb[ rr, cr ] ) {
                            rr = UnityEngine.Random.Range( 0, 10 );
                            cr = UnityEngine.Random.Range( 0, 10 );
                        }
                        bSpotHasBomb[ rr, cr ] = true;
                    }

                    // The popups from the previous round are hidden here, not when that round
                    // ended.
                    m_pEndGamePopupSprite[ 0 ].SetFadeLevel( 0f );
                    m_pEndGamePopupSprite[ 1 ].SetFadeLevel( 0f );
                }
            }
        }
        else if( bShowingEndGamePopup ) {
            // Input waits for the 1500 ms popup fade-in to end; both sprites are checked because
            // only one of them had a fade queued.
            if( m_pEndGamePopupSprite[ 0 ].ActionsComplete() && m_pEndGamePopupSprite[ 1 ].ActionsComplete() ) {
                if( Input.GetMouseButtonUp( 0 ) ) {
                    bShowingStartScreen = true;
                    bShowingDifficultyPopup = false;
                    bShowingEndGamePopup = false;
                    // Only the grids are cleared here; the count sprites and popups keep their
                    // state until the next difficulty choice resets them.
                    for( int r = 0; r < 10; r++ ) {
                        for( int c = 0; c < 10; c++ ) {
                            bSpotHasBomb[ r, c ] = false;
                            bSpotHasBeenChosen[ r, c ] = false;
                        }
                    }
                }
            }
        }
        else {
            // These are the same tile rectangles Draw uses; because they do not overlap, one
            // release digs at most one tile, and tiles already dug are skipped.
            for( col = 0; col < 10; col++ ) {
                for( row = 0; row < 10; row++ ) {
                    PhantomRect rTouchSelect = new PhantomRect( 0f, 0f, 0.05f, 0.08888889f );
                    rTouchSelect.x = 0.2f + ( col * 0.06f );
                    rTouchSelect.y = 0.025f + ( row * 0.095f );

                    if( rTouchSelect.Contains( PhantomUtil.GetCurrentMouseCoord() ) && Input.GetMouseButtonUp( 0 ) && !bSpotHasBeenChosen[ col, row ] ) {
                        // The tile is marked dug before the bomb check, so a bomb tile also shows
                        // as dug; only safe digs increase iNumberChosenSpots.
                        bSpotHasBeenChosen[ col, row ] = true;
                        if( bSpotHasBomb[ col, row ] ) {
                            bShowingEndGamePopup = true;
                            m_pEndGamePopupSprite[ 0 ].QueueFade( PhantomUtil.PhantomGetTimeMS(), 0f, 1f, 1500f );
                        }
                        else {
                            // Counts bombs among up to eight neighbours; a 0 is still shown as
                            // text, and no neighbouring tiles are opened.
                            int     iNumberOfTouchingBombs = GetBombTouchCount( col, row );
                            m_pTileCounterSprite[ col, row ].SetText( iNumberOfTouchingBombs.ToString() );
                            m_pTileCounterSprite[ col, row ].QueueFade( PhantomUtil.PhantomGetTimeMS(), 0f, 1f, 250 );

                            iNumberChosenSpots++;
                            // The round is won when every non-bomb cell is dug, e.g. 85 safe digs
                            // with 15 bombs on medium.
                            if( ( iNumberChosenSpots + iNumberOfBombs ) == 100 ) {
                                // win popup
                                bShowingEndGamePopup = true;
                                m_pEndGamePopupSprite[ 1 ].QueueFade( PhantomUtil.PhantomGetTimeMS(), 0f, 1f, 1500f );
                            }
                        }
                    }
                }
            }
        }
    }

    public              void  DrawStartScreen()
    {
        m_pStartScreenTexture.DrawMid( 0.5f, 0.5f );
    }

    /// <summary>
    /// Counts bombs in the 3 by 3 block around (col, row), excluding the cell itself and skipping
    /// neighbours outside 0 to 9. A corner such as (0, 0) checks only (0, 1), (1, 0) and (1, 1), so
    /// its result is 0 to 3; an inner cell checks eight.
    /// </summary>
    public              int   GetBombTouchCount( int col, int row )
    {
        int count = 0;

        // look left
        if( col > 0 ) {
            if( row > 0 )
                if( bSpotHasBomb[ col - 1, row - 1 ] == true ) count++;

            if( bSpotHasBomb[ col - 1, row ] == true ) count++;

            if( row < 9 )
                if( bSpotHasBomb[ col - 1, row + 1 ] == true ) count++;
        }

        // look up
        if( row > 0 )
            if( bSpotHasBomb[ col, row - 1 ] == true ) count++;

        // look down
        if( row < 9 )
            if( bSpotHasBomb[ col, row + 1 ] == true ) count++;

        // look right
        if( col < 9 ) {
            if( row > 0 )
                if( bSpotHasBomb[ col + 1, row - 1 ] == true ) count++;

            if( bSpotHasBomb[ col + 1, row ] == true ) count++;

            if( row < 9 )
                if( bSpotHasBomb[ col + 1, row + 1 ] == true ) count++;
        }
        return count;
    }
}
