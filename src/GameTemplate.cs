/*
 * Shows a start-screen texture until the first left-button release, after which Draw renders
 * nothing. It keeps the same Init order and hooks as a Base2DGame, and Init must run first so the
 * texture exists.
 */
using UnityEngine;

public class GameTemplate : Base2DGame
{
		
	public bool bIsStandAlone;
		
	public Texture2D gfxStartScreen;
	
	protected bool bShowingStartScreen;
	
	protected PhantomTexture m_pStartScreenTexture;
	
    public override void Init() {
		InitGameVariables();
		InitCoords();
		InitGraphics();
		InitSounds();
	}

	public override void InitGameVariables() {
		  base.InitGameVariables();
		  bShowingStartScreen = true;
	}
	
	public void InitCoords() {
		
	}
	
	public override void InitGraphics() {
		base.InitGraphics();
		m_pStartScreenTexture = new PhantomTexture(gfxStartScreen, 0.8f, 1.0666667f);
	}

	public override void InitSounds() {
		base.InitSounds();
	}

    public override void UpdateGame() {
		Draw();
	}

    public override void Draw() {
		if(bShowingStartScreen) {
				DrawStartScreen();
				return;
			}
	}

    public override void HandleInput()
    {
		base.HandleInput();
		
		PhantomPoint pClickCoord = PhantomUtil.GetCurrentMouseCoord();
		
		// While the start screen is up, input returns early, so the click that dismisses it is not
		// handled as anything else.
		if(bShowingStartScreen) {
			if(Input.GetMouseButtonUp(0)) {
		
				if(!bIsStandAlone) {
					if(new PhantomRect(0.1f, 0.9f, 0.05f, 0.05f).Contains(pClickCoord)) {
					}
				}
				
				bShowingStartScreen = false;
			}
			
			return;
		}
	}
	
	public void DrawStartScreen() {
		m_pStartScreenTexture.DrawMid(0.5f,0.5f, null);
	}

}
