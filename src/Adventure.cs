/*
 * Builds a nine-button menu panel for a Unity 2D game and draws it each frame. Init runs four
 * steps in order: button flags, then positions, then atlas textures, then sounds. InitGraphics
 * needs pMenuDisplayPosition from InitCoords before it queues the background slide. Each frame
 * UpdateGame calls Draw, which updates the background sprite and places every button relative to
 * the sprite's current middle, so the buttons move with the panel. Until the sprite's queued
 * actions are complete, every button shows the disabled overlay and none shows the selection
 * highlight.
 */
using UnityEngine;

public class Adventure : Base2DGame
{
	int iSelectedMenuButton;
	
	PhantomPoint pMenuDisplayPosition;
	/// <summary>
	/// Only indices 0 to 4 are set to true in InitGameVariables, and the rest stay false.
	/// </summary>
	bool[] bMenuButtonEnabled = new bool[9];
	/// <summary>
	/// Offsets are added to the background sprite's middle. They form three columns of three, with
	/// x stepping by 0.067 and y by 0.12.
	/// </summary>
	PhantomPoint[] pMenuButtonOffset = new PhantomPoint[9];

	// Graphics
	PhantomTexture m_pMenuBackgroundTexture;
	PhantomSprite m_pMenuBackgroundSprite;
	PhantomTexture m_pMenuButtonDisabledTexture;
	PhantomTexture m_pMenuButtonSelectedTexture;
	PhantomTexture[] m_pMenuButtonTexture = new PhantomTexture[9];
	
	static Texture2D gfxMenuAtlas;
	
//--------------------------------------------------------------------------------------------
 
	public Adventure()
	{
	}
	
	override public void Init()
	{
		InitGameVariables();
		// InitCoords must run before InitGraphics, because the queued move there targets
		// pMenuDisplayPosition.
		InitCoords();
		InitGraphics();
		InitSounds();
	}
	
	override public void InitGameVariables() 
	{
		base.InitGameVariables();
		
		// Setup which menu buttons are enabled or disabled
		int i;
		
		for (i = 0; i < 9; i++) {
			bMenuButtonEnabled[i] = false;
		}
		
		bMenuButtonEnabled[0] = true;
		bMenuButtonEnabled[1] = true;
		bMenuButtonEnabled[2] = true;
		bMenuButtonEnabled[3] = true;
		bMenuButtonEnabled[4] = true;
		
		
		// Selection starts on the first button, and nothing shown here changes it afterwards.
		iSelectedMenuButton = 0;
	}
	
	

	public void InitCoords()
	{
		pMenuDisplayPosition = new PhantomPoint(0.5f, 0.8222f);
		
		pMenuButtonOffset[0] = new PhantomPoint(-0.366f, -0.12f);
		pMenuButtonOffset[1] = new PhantomPoint(-0.366f, 0f);
		pMenuButtonOffset[2] = new PhantomPoint(-0.366f, 0.12f);
		pMenuButtonOffset[3] = new PhantomPoint(-0.299f, -0.12f);
		pMenuButtonOffset[4] = new PhantomPoint(-0.299f, 0f);
		pMenuButtonOffset[5] = new PhantomPoint(-0.299f, 0.12f);
		pMenuButtonOffset[6] = new PhantomPoint(-0.232f, -0.12f);
		pMenuButtonOffset[7] = new PhantomPoint(-0.232f, 0f);
		pMenuButtonOffset[8] = new PhantomPoint(-0.232f, 0.12f);
	}
		
	override public void InitGraphics()
	{
		base.InitGraphics();
		
		gfxMenuAtlas = (Texture2D)Resources.Load("MenuAtlas");
		
		
		// Menu textures (buttons and backgrounds)
		m_pMenuBackgroundTexture = new PhantomTexture(gfxMenuAtlas, 0.8f, 0.35555556f, new PhantomRect(0, 0, 1, 0.5f));
		m_pMenuBackgroundSprite = new PhantomSprite(m_pMenuBackgroundTexture);
		// The sprite starts below its resting point at y 1.18, so the queued move slides it up to
		// pMenuDisplayPosition.
		m_pMenuBackgroundSprite.SetMidPosition(0.5f, 1.18f);
		// The move is scheduled 500 ms after the current PhantomGetTimeMS value.
		m_pMenuBackgroundSprite.QueueMove(PhantomUtil.PhantomGetTimeMS() + 500f, pMenuDisplayPosition, 1000f);
		
		m_pMenuButtonDisabledTexture = new PhantomTexture(gfxMenuAtlas, 0.1f, 0.17777778f, new PhantomRect(0.125f, 0.5f, 0.125f, 0.25f));
		m_pMenuButtonSelectedTexture = new PhantomTexture(gfxMenuAtlas, 0.1f, 0.17777778f, new PhantomRect(0, 0.5f, 0.125f, 0.25f));
		

		// Each icon takes a 0.0625 by 0.125 cell of the atlas row at v 0.5, and u steps by 0.0625
		// per index. For example, index 4 starts at u 0.5 and index 8 at u 0.75.
		m_pMenuButtonTexture[0] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.25f, 0.5f, 0.0625f, 0.125f));
		m_pMenuButtonTexture[1] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.3125f, 0.5f, 0.0625f, 0.125f));
		m_pMenuButtonTexture[2] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.375f, 0.5f, 0.0625f, 0.125f));
		m_pMenuButtonTexture[3] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.4375f, 0.5f, 0.0625f, 0.125f));
		m_pMenuButtonTexture[4] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.5f, 0.5f, 0.0625f, 0.125f));
		m_pMenuButtonTexture[5] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.5625f, 0.5f, 0.0625f, 0.125f));
		m_pMenuButtonTexture[6] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.625f, 0.5f, 0.0625f, 0.125f));
		m_pMenuButtonTexture[7] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.6875f, 0.5f, 0.0625f, 0.125f));
		m_pMenuButtonTexture[8] = new PhantomTexture(gfxMenuAtlas, 0.05f, 0.08888889f, new PhantomRect(0.75f, 0.5f, 0.0625f, 0.125f));
	}

	override public void InitSounds()
	{
		base.InitSounds();

	}
		
//--------------------------------------------------------------------------------------------
	
	override public void UpdateGame()
	{		
		Draw();
	}
	
//--------------------------------------------------------------------------------------------
	
	override public void Draw()
	{		
		DrawMenu();
	}

//--------------------------------------------------------------------------------------------

	override public void HandleInput()
	{		
		base.HandleInput();
		
		PhantomPoint mouseCoord = PhantomUtil.GetCurrentMouseCoord();
	}
	
//--------------------------------------------------------------------------------------------
	public void DrawMenu()
	{
		int i = 0;
		
		m_pMenuBackgroundSprite.Update();
		m_pMenuBackgroundSprite.Draw();
			
		for (i = 0; i < 9; i++) {
			// The middle is read again for every button, so the icons follow the sprite while it
			// moves. At rest the middle is (0.5, 0.8222), which puts button 0 at (0.134, 0.7022).
			PhantomPoint pos = m_pMenuBackgroundSprite.GetMidPosition();
			pos.x += pMenuButtonOffset[i].x;
			pos.y += pMenuButtonOffset[i].y;
			
			m_pMenuButtonTexture[i].DrawMid(pos, null);
			
			// Draw order is icon, then highlight, then disabled overlay, so the overlay sits on
			// top of both.
			if (i == iSelectedMenuButton && m_pMenuBackgroundSprite.ActionsComplete()) {
				m_pMenuButtonSelectedTexture.DrawMid(pos, null);
			}
			
			// While the panel is still moving, this overlay covers enabled buttons too.
			if (!bMenuButtonEnabled[i] || !m_pMenuBackgroundSprite.ActionsComplete()) {
				m_pMenuButtonDisabledTexture.DrawMid(pos, null);
			}
		}
	}
		
	
	
}
