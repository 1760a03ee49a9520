/*
 * Shows a loading splash: the logo spins and grows in, a warning fades in after four seconds, and
 * a loading message blinks at the bottom until level 1 can be streamed and more than eight seconds
 * have passed. Then the message swaps for a click-to-start prompt, and a mouse release loads level
 * 1. The start time recorded by InitGameVariables is read by both UpdateGame and HandleInput, so
 * Init must run before either of them.
 */
using UnityEngine;

public class CircleofDeathLoading : Base2DGame	{

	//------------------------------------------------
	// Local Variables
	//------------------------------------------------
	
	//------------------------------------------------
	// Constructors/Destructors
	//------------------------------------------------
	public CircleofDeathLoading()
	{
	}

   //Time spent loading
   protected float iLoadingTimer;
	
	//------------------------------------------------
	// Graphics Variables
	//------------------------------------------------
	
	//Background
	protected PhantomTexture m_pBackgroundTexture;
	public Texture2D gfxBackground;
	
	//Logo
	protected PhantomTexture m_pLogoTexture;
	protected PhantomSprite m_pLogoSprite;
	public Texture2D gfxLogo;
	
	//Visibility Warning
	protected PhantomTexture m_pWarningTexture;
	protected PhantomSprite m_pWarningSprite;
	public Texture2D gfxWarning;
	
	//Loading message
	protected PhantomTexture m_pLoadMessageTexture;
	protected PhantomSprite m_pLoadMessageSprite;
	public Texture2D gfxLoadMessage;
	
	//Click to start message
	protected PhantomTexture m_pClickToStartTexture;
	protected PhantomSprite m_pClickToStartSprite;
	public Texture2D gfxClickToStart;
	
	//------------------------------------------------
	// Init Functions
	//------------------------------------------------
	
	//Runs all Init functions
	public override void Init()
	{
		InitGameVariables();
		InitGraphics();
		InitSounds();
	}
	
	//Initilize all game variables
	public override void InitGameVariables()
	{
		base.InitGameVariables();
      // Start time in milliseconds, despite the int-style name a float; the readiness tests need
      // PhantomGetTimeMS to be more than 8000 past it.
      iLoadingTimer = PhantomUtil.PhantomGetTimeMS();
	}
	
	//Initilize all graphics
	public override void InitGraphics()
	{
		base.InitGraphics();
		
		//Background
		m_pBackgroundTexture = new PhantomTexture(gfxBackground);
		
		//Logo
		m_pLogoTexture = new PhantomTexture(gfxLogo, 0.4f, 0.7111111f);
		m_pLogoSprite = new PhantomSprite(m_pLogoTexture);
		m_pLogoSprite.SetMidPosition(0.5f, 0.5f);
		m_pLogoSprite.SetScale(0.0f);
		// Logo grows from 0 to 1.25 over 1000 ms while a rotation of 4f*360f (1440) is queued for
		// the same 1000 ms, then settles from 1.25 to 1.0 over 250 ms starting as the spin ends.
		m_pLogoSprite.QueueScale(PhantomUtil.PhantomGetTimeMS(), 0.0f, 1.25f, 1000);
		m_pLogoSprite.QueueRotation(PhantomUtil.PhantomGetTimeMS(), 1000, 0, 4f*360f);
		m_pLogoSprite.QueueScale(PhantomUtil.PhantomGetTimeMS()+1000, 1.25f, 1.0f, 250);
		
		//Visibility Warning
		m_pWarningTexture = new PhantomTexture(gfxWarning, 0.8f, 1.0666667f);
		m_pWarningSprite = new PhantomSprite(m_pWarningTexture);
		m_pWarningSprite.SetMidPosition(0.5f, 0.5f);
		// Warning, load message and prompt all start fully transparent; the warning's fade-in is
		// queued at the end of this method, and the other two are driven by UpdateGame.
		m_pWarningSprite.SetFadeLevel(0.0f);
		
		//Loading Message
		m_pLoadMessageTexture = new PhantomTexture(gfxLoadMessage, 0.10f, 0.044444446f);
		m_pLoadMessageSprite = new PhantomSprite(m_pLoadMessageTexture);
		m_pLoadMessageSprite.SetMidPosition(0.5f, 0.95f);
		m_pLoadMessageSprite.SetFadeLevel(0.0f);
		
		//Click To Start
		m_pClickToStartTexture = new PhantomTexture(gfxClickToStart, 0.2f, 0.044444446f);
		m_pClickToStartSprite = new PhantomSprite(m_pClickToStartTexture);
		m_pClickToStartSprite.SetMidPosition(0.5f, 0.95f);
		m_pClickToStartSprite.SetFadeLevel(0.0f);
		
		//Logo Animation
		m_pLogoSprite.QueueScale(PhantomUtil.PhantomGetTimeMS(), 0.0f, 1.25f, 1000);
		m_pLogoSprite.QueueRotation(PhantomUtil.PhantomGetTimeMS(), 1000, 0, 4f*360f);
		m_pLogoSprite.QueueScale(PhantomUtil.PhantomGetTimeMS()+1000, 1.25f, 1.0f, 250);
		
		//Start Warning Fade
		m_pWarningSprite.QueueFade(PhantomUtil.PhantomGetTimeMS()+4000, .0f, 1.0f, 250);
		
	}
	
	//Initilize all sounds
	public override void InitSounds()
	{
		base.InitSounds();
	}
	
	//Main Loop
	public override void UpdateGame()
	{
      // Nothing changes until the warning is fully visible (about 4250 ms after init) and the load
      // message has finished its queued fades, so a new fade is queued only after the last one
      // ended. The exact comparisons expect fades to stop exactly on 1.0 and 0.0.
      if(m_pWarningSprite.GetFadeLevel() == 1.0f && m_pLoadMessageSprite.ActionsComplete())
      {
         // Same readiness test as HandleInput: level 1 must be streamable and more than 8000 ms
         // must have passed since init.
         if(Application.CanStreamedLevelBeLoaded(1) && iLoadingTimer < PhantomUtil.PhantomGetTimeMS()-8000)
         {
            // Swap only while the prompt is still hidden: the message fades out over 250 ms, and
            // the prompt fades in over the following 250 ms.
            if(m_pClickToStartSprite.GetFadeLevel() == 0.0f)
            {
               m_pLoadMessageSprite.QueueFade(PhantomUtil.PhantomGetTimeMS(), .0f, 250);
               m_pClickToStartSprite.QueueFade(PhantomUtil.PhantomGetTimeMS()+250, 1.0f, 250);
            }
         }
         else
         {
            // Blink cycle: a hidden message fades in over 500 ms; a visible one waits 1000 ms and
            // then fades out over 500 ms, so one full blink lasts about 2000 ms.
            if(m_pLoadMessageSprite.GetFadeLevel() == 0.0f)
            {
               m_pLoadMessageSprite.QueueFade(PhantomUtil.PhantomGetTimeMS(), 1.0f, 500);
            }
            else
            {
               m_pLoadMessageSprite.QueueFade(PhantomUtil.PhantomGetTimeMS()+1000, .0f, 500);
            }
         }
      }
		
		Draw();
	}
	
	//Draw game
	public override void Draw()
	{
		// Layers draw back to front; the load message and the prompt sit at the same point (0.5,
		// 0.95) and are told apart only by their fade levels.
		m_pBackgroundTexture.DrawMid(0.5f, 0.5f);
		
		m_pLogoSprite.Update();
		m_pLogoSprite.Draw();
		
		m_pWarningSprite.Update();
		m_pWarningSprite.Draw();
		
		m_pLoadMessageSprite.Update();
		m_pLoadMessageSprite.Draw();
		
		m_pClickToStartSprite.Update();
		m_pClickToStartSprite.Draw();
	}
	
	///Handle all input
	public override void HandleInput()
	{
      base.HandleInput();

      // A release is accepted under the same condition that reveals the prompt, so it works from
      // the frame the swap begins, even while the prompt is still fading in.
      if(Application.CanStreamedLevelBeLoaded(1) && iLoadingTimer < PhantomUtil.PhantomGetTimeMS()-8000)
      {
   	   if (Input.GetMouseButtonUp(0))
	      {
		     // Replaces the current scene with the scene at build index 1.
		     Application.LoadLevel(1);
	      }
      }
	}
}
