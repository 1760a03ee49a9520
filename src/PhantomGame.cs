using UnityEngine;


public class  PhantomGame : MonoBehaviour {
	
	protected bool isPaused = false;
	protected bool hasFocus = true;

	//A bool for all Phantom Games to signify whether
	//or not the game is running (Update/Draw/HandleInput),
	//or 'paused' - in which case we only want to draw it.
	
	public PhantomGame () {
	}
	
	/// <summary>
	/// Empty hooks for subclasses to override.
	/// </summary>
	public virtual void UpdateGame()
	{
	}
	
	public virtual void HandleInput()
	{
	}
	
	/// <summary>
	/// Unity calls these two. They only record state for subclasses to read.
	/// </summary>
	public void OnApplicationFocus(bool focus)
	{
		hasFocus = focus;
	}
	
	public void OnApplicationPause(bool pause)
	{
		isPaused = pause;
	}
}
