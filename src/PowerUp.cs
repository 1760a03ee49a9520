/*
 * Runs a move-under-the-lightning game: after a click on the start screen, the player slides left
 * and right with the arrow keys while a lightning strike flashes at a random x and then jumps
 * elsewhere. Each frame, UpdateGame raises power while the player's x is inside the strike's
 * rectangle and drains it otherwise, and Draw turns the power level into the width of a bar.
 * Passing 100 shows the win popup, which a click dismisses back to the start screen.
 */
using System;
using UnityEngine;

public class PowerUp : Base2DGame
{
    protected bool            bShowingStartScreen;
    protected bool            bShowingWinPopup;
    /// <summary>
    /// Ranges from 0 to 100; it gains 0.1 per frame under the lightning and loses 0.0075 per frame
    /// otherwise, so about 1000 frames under the strike are needed to win.
    /// </summary>
    protected float           fPowerLevel;
    /// <summary>
    /// The arrow-key steps keep this near 0.2 to 0.8; both the strike check and the drawing use it.
    /// </summary>
    protected float           fPlayerXCoord;
    protected PhantomTexture  m_pStartScreenTexture;
    protected PhantomTexture  m_pGameBackgroundTexture;
    protected PhantomTexture  m_pCloudOverlayTexture;
    protected PhantomTexture  m_pPowerMeterTexture;
    protected PhantomTexture  m_pPlayerTexture;
    protected PhantomTexture  m_pPowerBarTexture;
    protected PhantomTexture  m_pWinPopupTexture;
    protected PhantomTexture  m_pLightningTexture;
    protected PhantomSprite   m_pLightningSprite;
    
    public    Texture2D       gfxStartScreen;
    public    Texture2D       gfxBackground;
    public    Texture2D       gfxCloudOverlay;
    public    Texture2D       gfxPlayer;
    public    Texture2D       gfxPowerMeter;
    public    Texture2D       gfxPowerBar;
    public    Texture2D       gfxLightning;
    public    Texture2D       gfxWinPopup;

    public                    PowerUp()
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

        bShowingStartScreen = true;
        fPowerLevel = 0f;
        fPlayerXCoord = 0.5f;
    }

    public              void  InitCoords()
    {
    }

    public override void      InitGraphics()
    {
        base.InitGraphics();

        m_pStartScreenTexture = new PhantomTexture( gfxStartScreen, 0.8f, 1.0666667f );
        m_pGameBackgroundTexture = new PhantomTexture( gfxBackground, 0.8f, 1.0666667f );
        m_pCloudOverlayTexture = new PhantomTexture( gfxCloudOverlay, 0.8f, 0.35555556f );
        m_pPowerMeterTexture = new PhantomTexture( gfxPowerMeter, 0.4f, 0.08888889f );
        m_pPlayerTexture = new PhantomTexture( gfxPlayer, 0.1f, 0.7111111f );
        m_pPowerBarTexture = new PhantomTexture( gfxPowerBar );
        m_pLightningTexture = new PhantomTexture( gfxLightning, 0.1f, 0.35555556f );
        m_pLightningSprite = new PhantomSprite( m_pLightningTexture );
        m_pLightningSprite.SetMidPosition( 0.2f, 0.4f );
        m_pWinPopupTexture = new PhantomTexture( gfxWinPopup, 0.4f, 0.35555556f );
    }

    public override void      InitSounds()
    {
        base.InitSounds();
    }

    public override void      UpdateGame()
    {
        if( bShowingStartScreen == false && bShowingWinPopup == false ) {
            // A new strike starts only after every queued flash of the last one has played. Each
            // strike has 4 to 7 flashes of 250 ms, so it stays in one place for 1 to 1.75 s.
            if( m_pLightningSprite.ActionsComplete() ) {
                m_pLightningSprite.SetMidPosition( UnityEngine.Random.Range( 0f, 1f ), 0.4f );
                float fFadeTime = PhantomUtil.PhantomGetTimeMS();
                int iFlashCount = UnityEngine.Random.Range( 4, 8 );
                for( int i = 0; i < iFlashCount; i++ ) {
                    // Each flash dims from 1 to 0.75 over 125 ms and returns to 1 over the next
                    // 125 ms.
                    m_pLightningSprite.QueueFade( fFadeTime, 1f, 0.75f, 125f );
                    m_pLightningSprite.QueueFade( fFadeTime + 125f, 0.75f, 1f, 125f );
                    fFadeTime += 250f;
                }
            }

            // The strike rectangle is 0.1 wide and centred on the strike x, so the player counts
            // as under it within 0.05 on either side; the rectangle and the point share y 0.4, so
            // only x decides.
            PhantomRect lightningRect = PhantomUtil.CreateRectFromCenterCoord( m_pLightningSprite.GetMidPosition().x, 0.4f, 0.1f, 0.35555556f );
            if( lightningRect.Contains( new PhantomPoint( fPlayerXCoord, 0.4f ) ) ) {
                fPowerLevel += 0.1f;
                if( fPowerLevel > 100f ) {
                    fPowerLevel = 100f;
                    bShowingWinPopup = true;
                }
            }
            else {
                fPowerLevel -= 0.0075f;
                if( fPowerLevel < 0 ) fPowerLevel = 0;
            }
        }

        Draw();
    }

    public override void      Draw()
    {
        if( bShowingStartScreen ) {
            DrawStartScreen();
            return;
        }

        m_pGameBackgroundTexture.DrawMid( 0.5f, 0.5f );

        m_pPlayerTexture.DrawMid( fPlayerXCoord, 0.65f );

        m_pPowerMeterTexture.DrawMid( 0.5f, 0.9444444f );
        // The bar starts at x 0.315 and widens by 0.0037 per power unit, so full power of 100
        // gives width 0.37 and reaches 0.685.
        PhantomRect rPowerBarRect = new PhantomRect( 0.315f, 0.9485f, 0f, 0.022f );
        rPowerBarRect.w = 0.0037f * fPowerLevel;
        m_pPowerBarTexture.Draw( rPowerBarRect );

        m_pLightningSprite.Update();
        m_pLightningSprite.Draw();

        // The clouds are drawn after the lightning so they are layered over it.
        m_pCloudOverlayTexture.DrawMid( 0.5f, 0.17777778f );

        if( bShowingWinPopup )
            m_pWinPopupTexture.DrawMid( 0.5f, 0.5f );
    }

    public override void      HandleInput()
    {
        base.HandleInput();

        PhantomPoint pCurrentMouseCoord = PhantomUtil.GetCurrentMouseCoord();
        if( bShowingStartScreen ) {
            if( Input.GetMouseButtonUp( 0 ) ) {
                bShowingStartScreen = false;
                fPowerLevel = 0f;
                fPlayerXCoord = 0.5f;

                // Uses the same strike setup as UpdateGame, so the first strike starts as soon as
                // play begins.
                m_pLightningSprite.SetMidPosition( UnityEngine.Random.Range( 0f, 1f ), 0.4f );
                float fFadeTime = PhantomUtil.PhantomGetTimeMS();
                int iFlashCount = UnityEngine.Random.Range( 4, 8 );
                for( int i = 0; i < iFlashCount; i++ ) {
                    m_pLightningSprite.QueueFade( fFadeTime, 1f, 0.75f, 125f );
                    m_pLightningSprite.QueueFade( fFadeTime + 125f, 0.75f, 1f, 125f );
                    fFadeTime += 250f;
                }
            }
        }
        else if( bShowingWinPopup == false ) {
            // Left arrow takes priority if both keys are held; a step is taken only while x is
            // inside the bound, so x may end slightly past 0.2 or 0.8.
            if( Input.GetKey( KeyCode.LeftArrow ) ) {
                if( fPlayerXCoord > 0.2f )
                    fPlayerXCoord -= 0.006f;
            }
            else if( Input.GetKey( KeyCode.RightArrow ) ) {
                if( fPlayerXCoord < 0.8f )
                    fPlayerXCoord += 0.006f;
            }
        }
        else {
            // Power and position are reset on the next start click, not here.
            if( Input.GetMouseButtonUp( 0 ) ) {
                bShowingWinPopup = false;
                bShowingStartScreen = true;
            }
        }
    }

    public              void  DrawStartScreen()
    {
        m_pStartScreenTexture.DrawMid( 0.5f, 0.5f );
    }
}
