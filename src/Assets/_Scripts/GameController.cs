public class GameController : UnityEngine.MonoBehaviour
{
	//MY USE
	public PhantomGame myGame;
	public GameRenderer gameRenderer;
	
	public float pauseTimestamp = 0.0f;
	
	public virtual void  Awake()
	{
		PhantomText.Initialize();
	}
	
	public virtual System.Collections.IEnumerator Start()
	{
		// Both components must sit on an object named ParentObject.
		myGame = UnityEngine.GameObject.Find("ParentObject").GetComponent<PhantomGame>();
		gameRenderer = UnityEngine.GameObject.Find("ParentObject").GetComponent<GameRenderer>();
		DrawUtils.SetGameRenderer(gameRenderer);
		PhantomTexture.SetGameRenderer(gameRenderer);
		
		return null ;
	}
	
	public virtual void  OnDestroy()
	{
		PhantomText.DeInitialize();
	}
	
	// USE TO UPDATE THE GAME
	public virtual void  Update()
	{
		PhantomText.UpdateAllObjects();
		PhantomSample.UpdateAllSounds();
		DrawUtils.StartRender();
		myGame.UpdateGame();
		myGame.HandleInput();
	}
	
	//USE TO DO STUFF WHEN GAIN/LOST FOCUS
	public virtual void  OnApplicationFocus(bool focus)
	{
		// Focus and pause events can arrive before Start finds the game, so myGame may be null.
		if (myGame != null)
			myGame.OnApplicationFocus(focus);
	}
	
	//USE TO PAUSE AND RESUME, IF PAUSE IS TRUE, PAUSE, ELSE RESUME
	public virtual void  OnApplicationPause(bool pause)
	{
		if (pause == true)
			pauseTimestamp = UnityEngine.Time.time;
		else
			PhantomUtil.timeOffset += UnityEngine.Time.time - pauseTimestamp;
		
		if (myGame != null)
			myGame.OnApplicationPause(pause);
	}
}
