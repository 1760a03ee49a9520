/*
 * Runs a first-person shooting screen: a start screen gives way to a background, an aiming reticle
 * that follows the mouse within bounds, and a dash overlay, and each left press sends two plasma
 * shots from the bottom corners to the reticle. HandleInput starts play and launches shots,
 * UpdateGame moves the reticle and re-arms once the shots finish, and Draw renders each frame.
 * bReadyToFire is the latch shared between them: HandleInput clears it when firing, and UpdateGame
 * sets it again only after the left shot's queued actions are complete.
 */
using UnityEngine;

public class AsteroidShooter : Base2DGame {

   //------------------------------------------------
	// Local Variables
	//------------------------------------------------
   protected bool bShowingStartScreen;
   protected bool bShowingEndScreen;

   /// <summary>
   /// Set by the start click and by UpdateGame after a volley lands, cleared by HandleInput when
   /// firing, so only one volley is in flight at a time.
   /// </summary>
   protected bool bReadyToFire;
   protected int iAsteroidNumber;
   protected int iPlayerScore;

   /// <summary>
   /// Reticle centre in the same 0 to 1 coordinates the mouse is read in; UpdateGame keeps it
   /// within x 0.2 to 0.8 and y 0.1 to 0.9.
   /// </summary>
   protected PhantomPoint pReticlePos;
	
	//------------------------------------------------
	// Graphics Variables
	//------------------------------------------------
   //Start Screen
   public Texture2D gfxStartScreen;
   protected PhantomTexture m_pStartScreenTexture;

   //Game Background
	public Texture2D gfxBackground;
	protected PhantomTexture m_pBackgroundTexture;

   //Dash GUI
	public Texture2D gfxDashGUI;
	protected PhantomTexture m_pDashGUITexture;

	//Reticle
	public Texture2D gfxReticle;
	protected PhantomTexture m_pReticleTexture;

   //Shots
	public Texture2D gfxPlasmaShot;
	protected PhantomTexture m_pPlasmaShotTexture;
   /// <summary>
   /// Both sprites share one texture and always get identical timings, so they move as a mirrored
   /// pair.
   /// </summary>
   protected PhantomSprite[] m_pPlasmaShotSprite = new PhantomSprite[2];

   //Asteroids
	public Texture2D gfxAsteroid;
	protected PhantomTexture m_pAsteroidTexture;
   protected PhantomSprite m_pAsteroidSprite;

	//Hit Effect
	public Texture2D gfxHitEffect;
   
   //End Screen
   public Texture2D gfxEndScreen;

	//------------------------------------------------
	// Constructors/Destructors
	//------------------------------------------------
	public AsteroidShooter()
	{
	}
	
	//------------------------------------------------
	// Init Functions
	//------------------------------------------------
	
	//Runs all Init functions
	public override void Init()
	{
		InitGameVariables();
		InitCoords();
		InitGraphics();
		InitSounds();
	}
	
	//Initilize all game variables
	public override void InitGameVariables()
	{
		base.InitGameVariables();
		
      bShowingStartScreen = true;
	}
	
	//Initilize coordinate variables
	public void InitCoords()
	{
	   pReticlePos = new PhantomPoint(0.5f, 0.5f);
	}
	
	//Initilize all graphics
	public override void InitGraphics()
	{
		base.InitGraphics();
		
      // Start Screen
      m_pStartScreenTexture = new PhantomTexture(gfxStartScreen, 0.8f, 1.0666667f);

      //Game Background
		m_pBackgroundTexture = new PhantomTexture(gfxBackground, 0.8f, 1.0666667f);

      //Dash Texture
      m_pDashGUITexture = new PhantomTexture(gfxDashGUI, 0.8f, 1.0666667f);

      //Reticle
		m_pReticleTexture = new PhantomTexture(gfxReticle, 1.6f, 2.8444445f);

      //Shots
		m_pPlasmaShotTexture = new PhantomTexture(gfxPlasmaShot, .025f, 0.044444446f);
      m_pPlasmaShotSprite[0] = new PhantomSprite(m_pPlasmaShotTexture);
      m_pPlasmaShotSprite[1] = new PhantomSprite(m_pPlasmaShotTexture);
      // Resting points at the bottom-left and bottom-right; UpdateGame and HandleInput reset to
      // these same coordinates, so all three places must change together.
      m_pPlasmaShotSprite[0].SetMidPosition(0.1f, 1.0f);
      m_pPlasmaShotSprite[1].SetMidPosition(0.9f, 1.0f);
	}
	
	//Initilize all sounds
	public override void InitSounds()
	{
		base.InitSounds();
	}
	
	//------------------------------------------------
	// Game Loop functions
	//------------------------------------------------

	//Main game loop functions
	public override void UpdateGame()
	{
      PhantomPoint pCursorPos = PhantomUtil.GetCurrentMouseCoord();

      // Each axis is clamped on its own, and the side of 0.5 picks the bound that applies.
      // Example: cursor x 0.05 becomes 0.2, x 0.95 becomes 0.8, and x 0.6 is kept as is.
      if(pCursorPos.x <= 0.5f)
       pReticlePos.x = Mathf.Max(0.2f, pCursorPos.x);
      else
       pReticlePos.x = Mathf.Min(0.8f, pCursorPos.x);

      if(pCursorPos.y <= 0.5f)
         pReticlePos.y = Mathf.Max(0.1f, pCursorPos.y);
      else
         pReticlePos.y = Mathf.Min(0.9f, pCursorPos.y);
         
      // Only the left shot is polled because both shots get the same move and scale durations and
      // finish together.
      if(!bReadyToFire && !bShowingStartScreen)
      {
         //Entire shot is complete, shot is ready to fire
         if(m_pPlasmaShotSprite[0].ActionsComplete())
         {
            // After the shrink ends, both shots snap back to the corners so they sit ready for the
            // next volley.
            m_pPlasmaShotSprite[0].SetMidPosition(0.1f, 1.0f);
            m_pPlasmaShotSprite[1].SetMidPosition(0.9f, 1.0f);
            bReadyToFire = true;
         }
      }
      
		//Draw all the graphics
		Draw();
	}
	
	//Draw game components
	public override void Draw()
	{
      //Start Screen
      if(bShowingStartScreen)
      {
         // On the start screen nothing else is drawn, and the shot sprites are not updated.
         DrawStartScreen();
		   return;
      }
      
      //Draw background
      m_pBackgroundTexture.DrawMid(0.5f, 0.5f);

      //Draw shots
      m_pPlasmaShotSprite[0].Update();
      m_pPlasmaShotSprite[1].Update();
      // Each shot was updated just above, so its queued move and scale have advanced before
      // drawing; later draws paint over earlier ones, which puts the dash overlay on top of
      // everything.
      m_pPlasmaShotSprite[0].Draw();
      m_pPlasmaShotSprite[1].Draw();

      //Draw Reticle
      m_pReticleTexture.DrawMid(pReticlePos);

      //Draw Dash
      m_pDashGUITexture.DrawMid(0.5f, 0.5f);
	}
	
	///Handle all input
	public override void HandleInput()
	{
      base.HandleInput();
      PhantomPoint pCursorPos = PhantomUtil.GetCurrentMouseCoord();

      if(bShowingStartScreen)
      {
   	   // A release starts play, zeroing iAsteroidNumber and iPlayerScore and arming the gun.
   	   if (Input.GetMouseButtonUp(0))
	      {
		      bShowingStartScreen = false;
            bReadyToFire = true;
            iAsteroidNumber = 0;
            iPlayerScore = 0;
	      }
      }
      else
      {
   	   // GetMouseButtonDown is true only on the frame of the press, so holding the button fires
   	   // once, and only when armed.
   	   if (Input.GetMouseButtonDown(0) && bReadyToFire)
	      {
		      bReadyToFire = false;
            // Corner positions and scale 2.0 are restored first so every volley starts from the
            // same state.
            m_pPlasmaShotSprite[0].SetMidPosition(0.1f, 1.0f);
            m_pPlasmaShotSprite[1].SetMidPosition(0.9f, 1.0f);
            m_pPlasmaShotSprite[0].SetScale(2.0f);
            m_pPlasmaShotSprite[1].SetScale(2.0f);
            // Both shots fly to the reticle over 750 ms while shrinking from scale 2.0 to 0.1 over
            // the same time; all four actions start at the current time.
            m_pPlasmaShotSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS(), pReticlePos, 500f+250f);
            m_pPlasmaShotSprite[1].QueueMove(PhantomUtil.PhantomGetTimeMS(), pReticlePos, 500f+250f);
            m_pPlasmaShotSprite[0].QueueScale(PhantomUtil.PhantomGetTimeMS(), 2.0f, 0.1f, 500f+250f);
            m_pPlasmaShotSprite[1].QueueScale(PhantomUtil.PhantomGetTimeMS(), 2.0f, 0.1f, 500f+250f);
	      }
	   }
	}
	
	//------------------------------------------------
	// Helper Functions
	//------------------------------------------------
	
	//Draw Start Screen Image
	public void DrawStartScreen()
	{
		// Fills the screen with the start image.
		m_pStartScreenTexture.DrawMid(0.5f, 0.5f);
	}
}
