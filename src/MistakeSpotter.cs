/*
 * Runs a five-level spot-the-mistake game in which each level shows one image with five clickable
 * hit rectangles, and clicking one marks it found. On the fifth find below the last level,
 * HandleInput queues the level label to change a second later. UpdateGame waits for that queued
 * change to finish before it advances iCurrentLevel and clears the found flags, then it draws.
 * After all five mistakes are found on level index 4, the win popup stays on screen and the level
 * no longer advances.
 */
using System;
using UnityEngine;

public class MistakeSpotter : Base2DGame
{
    /// <summary>
    /// Level index runs from 0 to 4; the label shows it as 1 to 5.
    /// </summary>
    protected int             iCurrentLevel;
    protected int             iMistakesFound;
    /// <summary>
    /// Found flags for the current level's five mistakes; iMistakesFound counts how many are true.
    /// </summary>
    protected bool[]          bFoundMistake = new bool[ 5 ];
    /// <summary>
    /// Hit rectangles indexed [level, mistake], each 0.1 by 0.1778 and built from a centre point;
    /// all five levels use the same five centres.
    /// </summary>
    protected PhantomRect[,]  rMistakeCoord = new PhantomRect[ 5, 5 ];
    protected PhantomTexture[] m_pLevelImageTexture = new PhantomTexture[ 5 ];
    protected PhantomTexture  m_pImageFrameTexture;
    protected PhantomTexture  m_pMistakeSelectTexture;
    protected PhantomSprite   m_pLevelCounterSprite;
    protected PhantomSprite   m_pMistakeCounterSprite;
    protected PhantomTexture  m_pWinPopupTexture;

    public    Texture2D       gfxImageFrame;
    public    Texture2D       gfxLevel0Image;
    public    Texture2D       gfxLevel1Image;
    public    Texture2D       gfxLevel2Image;
    public    Texture2D       gfxLevel3Image;
    public    Texture2D       gfxLevel4Image;
    public    Texture2D       gfxMistakeSelect;
    public    Texture2D       gfxWinPopup;

    public                    MistakeSpotter()
    {
    }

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

        iCurrentLevel = 0;
        iMistakesFound = 0;
        for( int i = 0; i < 5; i++ )
            bFoundMistake[ i ] = false;
    }

    public              void  InitCoords()
    {
        rMistakeCoord[ 0, 0 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.63f, 0.1f, 0.17777778f );
        rMistakeCoord[ 0, 1 ] = PhantomUtil.CreateRectFromCenterCoord( 0.67f, 0.43f, 0.1f, 0.17777778f );
        rMistakeCoord[ 0, 2 ] = PhantomUtil.CreateRectFromCenterCoord( 0.83f, 0.39f, 0.1f, 0.17777778f );
        rMistakeCoord[ 0, 3 ] = PhantomUtil.CreateRectFromCenterCoord( 0.56f, 0.24f, 0.1f, 0.17777778f );
        rMistakeCoord[ 0, 4 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.15f, 0.1f, 0.17777778f );

        rMistakeCoord[ 1, 0 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.63f, 0.1f, 0.17777778f );
        rMistakeCoord[ 1, 1 ] = PhantomUtil.CreateRectFromCenterCoord( 0.67f, 0.43f, 0.1f, 0.17777778f );
        rMistakeCoord[ 1, 2 ] = PhantomUtil.CreateRectFromCenterCoord( 0.83f, 0.39f, 0.1f, 0.17777778f );
        rMistakeCoord[ 1, 3 ] = PhantomUtil.CreateRectFromCenterCoord( 0.56f, 0.24f, 0.1f, 0.17777778f );
        rMistakeCoord[ 1, 4 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.15f, 0.1f, 0.17777778f );

        rMistakeCoord[ 2, 0 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.63f, 0.1f, 0.17777778f );
        rMistakeCoord[ 2, 1 ] = PhantomUtil.CreateRectFromCenterCoord( 0.67f, 0.43f, 0.1f, 0.17777778f );
        rMistakeCoord[ 2, 2 ] = PhantomUtil.CreateRectFromCenterCoord( 0.83f, 0.39f, 0.1f, 0.17777778f );
        rMistakeCoord[ 2, 3 ] = PhantomUtil.CreateRectFromCenterCoord( 0.56f, 0.24f, 0.1f, 0.17777778f );
        rMistakeCoord[ 2, 4 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.15f, 0.1f, 0.17777778f );

        rMistakeCoord[ 3, 0 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.63f, 0.1f, 0.17777778f );
        rMistakeCoord[ 3, 1 ] = PhantomUtil.CreateRectFromCenterCoord( 0.67f, 0.43f, 0.1f, 0.17777778f );
        rMistakeCoord[ 3, 2 ] = PhantomUtil.CreateRectFromCenterCoord( 0.83f, 0.39f, 0.1f, 0.17777778f );
        rMistakeCoord[ 3, 3 ] = PhantomUtil.CreateRectFromCenterCoord( 0.56f, 0.24f, 0.1f, 0.17777778f );
        rMistakeCoord[ 3, 4 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.15f, 0.1f, 0.17777778f );

        rMistakeCoord[ 4, 0 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.63f, 0.1f, 0.17777778f );
        rMistakeCoord[ 4, 1 ] = PhantomUtil.CreateRectFromCenterCoord( 0.67f, 0.43f, 0.1f, 0.17777778f );
        rMistakeCoord[ 4, 2 ] = PhantomUtil.CreateRectFromCenterCoord( 0.83f, 0.39f, 0.1f, 0.17777778f );
        rMistakeCoord[ 4, 3 ] = PhantomUtil.CreateRectFromCenterCoord( 0.56f, 0.24f, 0.1f, 0.17777778f );
        rMistakeCoord[ 4, 4 ] = PhantomUtil.CreateRectFromCenterCoord( 0.73f, 0.15f, 0.1f, 0.17777778f );
    }

    public override void      InitGraphics()
    {
        base.InitGraphics();

        m_pImageFrameTexture = new PhantomTexture( gfxImageFrame, 0.8f, 1.0666667f );

        // Level images are drawn at (0.5, 0.4) underneath the frame, which is drawn after them at
        // (0.5, 0.5).
        m_pLevelImageTexture[ 0 ] = new PhantomTexture( gfxLevel0Image, 0.8f, 0.7111111f );
        m_pLevelImageTexture[ 1 ] = new PhantomTexture( gfxLevel1Image, 0.8f, 0.7111111f );
        m_pLevelImageTexture[ 2 ] = new PhantomTexture( gfxLevel2Image, 0.8f, 0.7111111f );
        m_pLevelImageTexture[ 3 ] = new PhantomTexture( gfxLevel3Image, 0.8f, 0.7111111f );
        m_pLevelImageTexture[ 4 ] = new PhantomTexture( gfxLevel4Image, 0.8f, 0.7111111f );

        m_pMistakeSelectTexture = new PhantomTexture( gfxMistakeSelect, 0.1f, 0.17777778f );
        // Uses the inherited m_pFontArial; the text starts at "1" for level index 0.
        m_pLevelCounterSprite = new PhantomSprite( "1", m_pFontArial );
        m_pLevelCounterSprite.SetScale( 2f );
        m_pLevelCounterSprite.SetMidPosition( 0.32f, 0.95f );

        m_pMistakeCounterSprite = new PhantomSprite( "0 / 5", m_pFontArial );
        m_pMistakeCounterSprite.SetScale( 2f );
        m_pMistakeCounterSprite.SetMidPosition( 0.72f, 0.84f );

        m_pWinPopupTexture = new PhantomTexture( gfxWinPopup, 0.4f, 0.35555556f );
    }

    public override void      InitSounds()
    {
        base.InitSounds();
    }

    public override void      UpdateGame()
    {
        // update the level if needed
        if( iMistakesFound == 5 && iCurrentLevel < 4 && m_pLevelCounterSprite.ActionsComplete() ) {
            // Advances only after the label's delayed text change has run, so the new image
            // appears about 1000 ms after the fifth find, in step with the new number.
            iCurrentLevel++;
            iMistakesFound = 0;
            for( int i = 0; i < 5; i++ )
                bFoundMistake[ i ] = false;
        }

        Draw();
    }

    public override void      Draw()
    {
        // Draw order sets the layering: image, frame, found markers, counters, and the win popup
        // on top.
        m_pLevelImageTexture[ iCurrentLevel ].DrawMid( 0.5f, 0.4f );
        m_pImageFrameTexture.DrawMid( 0.5f, 0.5f );

        for( int i = 0; i < 5; i++ )
            if( bFoundMistake[ i ] )
                m_pMistakeSelectTexture.DrawMid( rMistakeCoord[ iCurrentLevel, i ].Center() );

        m_pLevelCounterSprite.Update();
        m_pLevelCounterSprite.Draw();

        // The counter text is rebuilt every frame, e.g. "3 / 5".
        m_pMistakeCounterSprite.SetText( iMistakesFound.ToString() + " / 5" );
        m_pMistakeCounterSprite.Update();
        m_pMistakeCounterSprite.Draw();

        // The win state is not stored; it is the last level with all five mistakes found.
        if( iCurrentLevel == 4 && iMistakesFound == 5 )
            m_pWinPopupTexture.DrawMid( 0.5f, 0.5f );
    }

    public override void      HandleInput()
    {
        base.HandleInput();

        PhantomPoint pCurrentMouseCoord = PhantomUtil.GetCurrentMouseCoord();
        for( int i = 0; i < 5; i++ ) {
            // A mistake counts only once, and only on the frame the left button is released over
            // it.
            if( rMistakeCoord[ iCurrentLevel, i ].Contains( pCurrentMouseCoord ) && bFoundMistake[ i ] == false && Input.GetMouseButtonUp( 0 ) ) {
                bFoundMistake[ i ] = true;
                iMistakesFound++;

                // The label shows the next level number, which is the current index plus 2, e.g.
                // index 0 becomes "2". During the 1000 ms wait all five mistakes are already
                // found, so further clicks change nothing.
                if( iMistakesFound == 5 && iCurrentLevel < 4 )
                    m_pLevelCounterSprite.QueueChangeText( PhantomUtil.PhantomGetTimeMS() + 1000, ( iCurrentLevel + 2 ).ToString() );
            }
        }
    }
}
