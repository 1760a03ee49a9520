/// <summary>
/// Carries an event identifier and the mouse position to button event handlers.
/// </summary>
public class ButtonEvent
{
	public int eventID;
	public PhantomPoint p;
	
	public ButtonEvent()
	{
	}
	
}
