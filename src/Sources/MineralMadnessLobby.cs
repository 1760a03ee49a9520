/*
 * Runs a lobby screen in which a faded start-screen overlay covers the menu until the first click
 * slides it away and brings the four menu buttons in one after another. After that, each
 * HandleInput pass restyles the exit and menu buttons from the mouse position. One shared
 * highlight sprite is placed on whichever button is under the cursor, and a click on the exit
 * button quits the application. Draw updates and draws the sprites back to front, ending with the
 * start screen and the guide overlay.
 */
using System;
using System.Timers;
using UnityEngine;

public class MineralMadnessLobby : Base2DGame
{
  #region Members
  //---Booleans--------------------------------------------//
  protected bool bShowingStartScreen;
  
  //---Graphics--------------------------------------------//
  public Texture2D GfxLobbyBackground;
  public Texture2D GfxLobbyExitButton;
  public Texture2D GfxLobbyButtonAtlas;
  public Texture2D GfxLobbyStartScreen;
  public Texture2D dimensionGuide800x600;

  protected PhantomTexture m_pLobbyBackground;
  protected PhantomTexture m_pExitButtonTexture;
  protected PhantomTexture m_pMenuButtonMOTexture;
  protected PhantomTexture[] m_pMenuButtonTexture = new PhantomTexture[4]; //4 Options (story, arcade, puzzle, options)
  protected PhantomTexture m_pLobbyStartScreenTexture;
  protected PhantomTexture dimensionGuide800x600Texture;
  
  //---Sprites----------------------------------------------//
  protected PhantomSprite m_pExitButtonSprite;
  protected PhantomSprite m_pMenuButtonMOSprite;
  protected PhantomSprite[] m_pMenuButtonSprite = new PhantomSprite[4];
  protected PhantomSprite[] m_pMenuButtonTextSprite = new PhantomSprite[4];
  protected PhantomSprite m_pLobbyStartScreenSprite;

  #endregion

  #region Methods
  public MineralMadnessLobby()
  {
  }

  public override void Init()
  {
    InitGameVariables();
    InitGraphics();
    InitSounds();
  }
  public override void InitGameVariables()
  {
    base.InitGameVariables();
    this.bShowingStartScreen = true;
  }
  public override void InitGraphics()
  {
    base.InitGraphics();
    this.m_pLobbyBackground   = new PhantomTexture(GfxLobbyBackground);
    // The exit button's hit test below uses this same 0.1 by 160/900 size.
    this.m_pExitButtonTexture = new PhantomTexture(GfxLobbyExitButton, 0.1f, 160.0f / 900.0f);
    this.m_pExitButtonSprite  = new PhantomSprite(m_pExitButtonTexture);
    this.m_pExitButtonSprite.SetMidPosition(0.05f, 820.0f / 900.0f);
    this.m_pExitButtonSprite.SetFadeLevel(0.9f);
    this.m_pExitButtonSprite.SetScale(0.9f);

    this.m_pLobbyStartScreenTexture = new PhantomTexture(GfxLobbyStartScreen);
    this.m_pLobbyStartScreenSprite  = new PhantomSprite(m_pLobbyStartScreenTexture);
    this.m_pLobbyStartScreenSprite.SetFadeLevel(0.2f);
    this.m_pLobbyStartScreenSprite.SetMidPosition(0.5f, 0.5f);

    for (int i = 0; i < 4; ++i)
    {
      // All four buttons share one atlas region; the highlight texture below uses a region
      // starting 152/512 lower.
      this.m_pMenuButtonTexture[i] = new PhantomTexture(GfxLobbyButtonAtlas, 177.0f / 512.0f, 73.0f / 720.0f, new PhantomRect(0.0f, 0.0f, 354.0f / 512.0f, 146.0f / 512.0f));
      this.m_pMenuButtonSprite[i] = new PhantomSprite(m_pMenuButtonTexture[i]);
      // An x of 1.3457 keeps the buttons off to the right until the start-screen click moves them
      // to 0.7.
      this.m_pMenuButtonSprite[i].SetMidPosition(1.3457f, 0.25f + i * 0.12f);

      this.m_pMenuButtonTextSprite[i] = new PhantomSprite(String.Empty, m_pFontArial);
    }
    this.m_pMenuButtonTextSprite[0].SetText("STORY");
    this.m_pMenuButtonTextSprite[1].SetText("ARCADE");
    this.m_pMenuButtonTextSprite[2].SetText("PUZZLE");
    this.m_pMenuButtonTextSprite[3].SetText("OPTIONS");

    this.m_pMenuButtonMOTexture = new PhantomTexture(GfxLobbyButtonAtlas, 177.0f / 512.0f, 73.0f / 720.0f, new PhantomRect(0.0f, 152.0f / 512.0f, 354.0f / 512.0f, 146.0f / 512.0f));
    this.m_pMenuButtonMOSprite  = new PhantomSprite(m_pMenuButtonMOTexture);
    // The highlight starts invisible and is shown only while a button is hovered.
    this.m_pMenuButtonMOSprite.SetFadeLevel(0.0f);

    this.dimensionGuide800x600Texture     = new PhantomTexture(dimensionGuide800x600, 0.78125f, 1.0f);
  }
  public override void InitSounds()
  {
    base.InitSounds();
  }
  
  public override void UpdateGame()
  {
    Draw();
    
  }
  public override void Draw()
  {
    //---Draw Background-------------------------------------//
    this.m_pLobbyBackground.DrawMid(0.5f, 0.5f, null);

    //---Draw Buttons----------------------------------------//
    this.m_pExitButtonSprite.Update();
    this.m_pExitButtonSprite.Draw();

    for (int i = 0; i < 4; ++i)
    {
      this.m_pMenuButtonSprite[i].Update();
      this.m_pMenuButtonSprite[i].Draw();
      
      // Text follows its button's position and scale every frame, drawn 0.2 larger, so it rides
      // along with the slide-in and the hover enlargement.
      this.m_pMenuButtonTextSprite[i].SetMidPosition(this.m_pMenuButtonSprite[i].GetMidPosition());
      this.m_pMenuButtonTextSprite[i].SetScale(this.m_pMenuButtonSprite[i].GetScale() + 0.2f);
      this.m_pMenuButtonTextSprite[i].Update();
      this.m_pMenuButtonTextSprite[i].Draw();
    }
    // Drawn after the buttons so the highlight sits over the hovered one.
    this.m_pMenuButtonMOSprite.Update();
    this.m_pMenuButtonMOSprite.Draw();

    // Drawn after the menu so that, until it slides off, the start screen covers everything but
    // the guide.
    this.m_pLobbyStartScreenSprite.Update();
    this.m_pLobbyStartScreenSprite.Draw();
    
    dimensionGuide800x600Texture.DrawMid(0.5f, 0.5f, null);
  }
  public override void HandleInput()
  {
    base.HandleInput();

    //---Pressed Key Handling--------------------------------//
    PhantomPoint mouseCoord = PhantomUtil.GetCurrentMouseCoord();
    if (this.bShowingStartScreen)
    {
      if (Input.GetMouseButtonUp(0))
      {
        // The overlay starts moving 250 ms after the click and takes 1000 ms to reach y 1.5, out
        // of view. Button i starts at 1000 + 250·i ms, so the last one starts at 1750 ms and
        // arrives at 2250 ms.
        this.m_pLobbyStartScreenSprite.QueueMove(PhantomUtil.PhantomGetTimeMS() + 250, new PhantomPoint(0.5f, 1.5f), 1000.0f);
        for (int i = 0; i < 4; ++i)
        {
          this.m_pMenuButtonSprite[i].QueueMove(PhantomUtil.PhantomGetTimeMS() + 1000 + i * 250, new PhantomPoint(0.7f, 0.25f + i * 0.12f), 500.0f);
        }
        // The flag flips at once, so hover handling runs while the sprites are still sliding.
        this.bShowingStartScreen = false;
      }
    }
    else
    {
      if (PhantomUtil.CreateRectFromCenterCoord(this.m_pExitButtonSprite.GetMidPosition().x, this.m_pExitButtonSprite.GetMidPosition().y, 0.1f, 160.0f / 900.0f).Contains(mouseCoord))
      {
        this.m_pExitButtonSprite.SetFadeLevel(1.0f);
        this.m_pExitButtonSprite.SetScale(1.0f);
        if (Input.GetMouseButtonUp(0))
        {
          UnityEngine.Application.Quit();
        }
      }
      else
      {
        // Away from the cursor the exit button drops to a fade of 0.25, dimmer than the 0.9 it
        // starts with.
        this.m_pExitButtonSprite.SetFadeLevel(0.25f);
        this.m_pExitButtonSprite.SetScale(0.9f);
      }

      // The highlight is hidden on each pass and shown again only by a hovered button; if hit
      // boxes overlap, the last matching button wins.
      this.m_pMenuButtonMOSprite.SetFadeLevel(0.0f);
      for (int i = 0; i < 4; ++i)
      {
        // The hit box is the unscaled button size, so the 1.1 hover enlargement does not widen it.
        if (PhantomUtil.CreateRectFromCenterCoord(this.m_pMenuButtonSprite[i].GetMidPosition().x, this.m_pMenuButtonSprite[i].GetMidPosition().y, 177.0f / 512.0f, 73.0f / 720.0f).Contains(mouseCoord))
        {
          this.m_pMenuButtonSprite[i].SetScale(1.1f);
          this.m_pMenuButtonTextSprite[i].SetTextColor(new PhantomColor(1.0f, 1.0f, 0.0f, 1.0f));
          this.m_pMenuButtonMOSprite.SetFadeLevel(1.0f);
          this.m_pMenuButtonMOSprite.SetScale(1.1f);
          this.m_pMenuButtonMOSprite.SetMidPosition(this.m_pMenuButtonSprite[i].GetMidPosition());
        }
        else
        {
          this.m_pMenuButtonSprite[i].SetScale(1.0f);
          this.m_pMenuButtonTextSprite[i].SetTextColor(new PhantomColor(0.75f, 0.75f, 0.75f, 1.0f));
        }
      }
    }
  }
  #endregion
}
