/// <summary>
/// Tracks hover and press state for a rectangular button by polling the mouse and an optional key.
/// On release it fires a handler and plays sounds, and it draws the texture region that matches its
/// current state. Update has to run each frame before Draw, WasClicked or the state getters,
/// because it clears the one-frame clicked flag and recomputes hover and press; Draw only reads
/// what Update left. Sounds rotate through six reusable sample slots, so up to six recent plays
/// each keep their own sample object.
/// </summary>
public class PhantomButton
{
	public delegate void HandleButtonEvent(ButtonEvent e);
	
	PhantomTexture m_Drawable;
	
	/// <summary>
	/// m_moRect is the area tested against the mouse, and m_buttonDrawRect is where the texture is
	/// drawn; the two can differ.
	/// </summary>
	PhantomRect m_moRect;
	PhantomRect m_buttonDrawRect;
	PhantomRect m_baseUVRect;
	PhantomRect m_MOUVRect;
	PhantomRect m_OCUVRect;
	PhantomRect m_disabledUVRect;
	bool m_bIsBeingMousedOver;
	bool bEnabled = true;
	bool bVisible = true;
	bool m_bIsBeingClicked;
	bool m_bWasClicked;
	bool bUseDisabledUVRect = false;
	bool bUseBaseUVRect = false;
	
	protected UnityEngine.KeyCode keyBind;
	
	string m_pSampleMouseOver;
	string m_pSamplePressed;
	string m_pSampleReleased;
	/// <summary>
	/// This is the ring of sample slots used by PlaySound, and m_iCurrentGenericSound is the slot
	/// that the next sound will reuse.
	/// </summary>
	PhantomSample[] m_pGenericSounds = new PhantomSample[6];
	int m_iCurrentGenericSound = 0;
	
	public HandleButtonEvent buttonEventHandler; 
	
	
	
	//Constructor with all the bells and whistles
	public PhantomButton(PhantomRect moRect, PhantomRect drawRect, PhantomTexture drawable, PhantomRect baseDrawableUVRect, PhantomRect moUVRect, PhantomRect ocUVRect)
	{
		m_moRect = moRect;
		m_buttonDrawRect = drawRect;
		m_baseUVRect = baseDrawableUVRect;
		m_Drawable = drawable;
		m_MOUVRect = moUVRect;
		m_OCUVRect = ocUVRect;
		m_bIsBeingMousedOver = false;
		m_bIsBeingClicked = false;
		m_bWasClicked = false;
		// Only this constructor turns on the idle image, so buttons built with the other
		// constructors draw nothing while neither hovered nor pressed.
		bUseBaseUVRect = true;
	}
	
	//Constructor with some bells
	public PhantomButton(PhantomRect moRect, PhantomRect drawRect, PhantomTexture drawable, PhantomRect moUVRect, PhantomRect ocUVRect)
	{
		m_moRect = moRect;
		m_buttonDrawRect = drawRect;
		m_Drawable = drawable;
		m_MOUVRect = moUVRect;
		m_OCUVRect = ocUVRect;
		m_bIsBeingMousedOver = false;
		m_bIsBeingClicked = false;
		m_bWasClicked = false;
	}
	
	//Constructor with no graphics or keybinding
	public PhantomButton(PhantomRect moRect, PhantomRect drawRect)
	{
		m_moRect = moRect;
		m_buttonDrawRect = drawRect;
		// With no texture, the guards in Draw's pressed and hover branches skip drawing, and the
		// idle branch is skipped because bUseBaseUVRect stays false.
		m_Drawable = null;
		m_bIsBeingMousedOver = false;
		m_bIsBeingClicked = false;
		m_bWasClicked = false;
	}
	
	public void SetKeybind(UnityEngine.KeyCode newKeyBind)
	{
		keyBind = newKeyBind;
	}
	
	public void AddDisabledUVRect(PhantomRect disabledUVRect)
	{
		bUseDisabledUVRect = true;
		m_disabledUVRect = disabledUVRect;
	}
	
	//update exists for polling for button input, 
	//also, sound plays here
	public void Update()
	{
		// This flag is cleared every frame, so WasClicked is true only on the frame the release
		// happened.
		m_bWasClicked = false;
		if(bEnabled == false)
		{
			// A disabled button drops hover and press, so Draw shows either the disabled image or
			// the idle image.
			m_bIsBeingClicked = false;
			m_bIsBeingMousedOver = false;
			return;
		}
		PhantomPoint mouseCoord = PhantomUtil.GetCurrentMouseCoord();
		
		// A key release counts as a click wherever the mouse is, but the event still carries the
		// current mouse position.
		if(UnityEngine.Input.GetKeyUp(keyBind))
		{
			
			if(m_pSampleReleased != string.Empty)
			{
				PlaySound(m_pSampleReleased);
			}
			m_bWasClicked = true;
			//Trigger an event
			if(buttonEventHandler != null)
			{
				ButtonEvent newEvent = new ButtonEvent();
				newEvent.eventID = 0;
				newEvent.p = mouseCoord;
				buttonEventHandler(newEvent);
			}
		}
		if(PhantomUtil.IsPointInRect(mouseCoord, m_moRect))
		{			
			if(UnityEngine.Input.GetMouseButtonDown(0))
			{
			}
			// A mouse release inside the hit area raises the same event, with ID 0, as a key
			// release.
			if(UnityEngine.Input.GetMouseButtonUp(0))
			{
				if(m_pSampleReleased != string.Empty)
				{
					PlaySound(m_pSampleReleased);
				}
				if(PhantomUtil.IsPointInRect(mouseCoord, m_moRect))
				{	
					m_bWasClicked = true;
					//Trigger an event
					if(buttonEventHandler != null)
					{
						ButtonEvent newEvent = new ButtonEvent();
						newEvent.eventID = 0;
						newEvent.p = mouseCoord;
						buttonEventHandler(newEvent);
					}
				}
			}
			if(UnityEngine.Input.GetMouseButton(0))
			{
				//play the pressed sound
				if(m_pSamplePressed != string.Empty && m_bIsBeingClicked == false)
				{
					PlaySound(m_pSamplePressed);
				}
				
				m_bIsBeingClicked = true;
				// Pressing replaces hovering, so Draw picks the pressed image.
				m_bIsBeingMousedOver = false;
			}
			else
			{
				//play mouse over sound
				if(m_pSampleMouseOver != string.Empty && m_bIsBeingMousedOver == false)
				{
					PlaySound(m_pSampleMouseOver);
				}
				m_bIsBeingClicked = false;
				m_bIsBeingMousedOver = true;
			}
		}
		else
		{
			m_bIsBeingClicked = false;
			m_bIsBeingMousedOver = false;
		}
	}
	
	public void SetEnabled(bool bEnable)
	{
		bEnabled = bEnable;
	}
	
	public bool GetEnabled()
	{
		return bEnabled;
	}
	
	public void SetVisible(bool bVisible)
	{
		this.bVisible = bVisible;
	}
	
	public bool GetVisible()
	{
		return bVisible;
	}
	
	/// <summary>
	/// While the button is enabled, the next Update overwrites this value.
	/// </summary>
	public void SetMousedOver(bool bIsMousedOver)
	{
		m_bIsBeingMousedOver = bIsMousedOver;
	}
	
	public void Draw()
	{
		if(bVisible == false)
		{
			return;
		}
		// When a disabled image has been added, it wins over every other state; without one, a
		// disabled button falls through to the idle image.
		if(bEnabled == false && bUseDisabledUVRect == true)
		{
			m_Drawable.Draw(m_buttonDrawRect, m_disabledUVRect, null);
			return;
		}
		
		if(m_bIsBeingClicked == false && m_bIsBeingMousedOver == false)
		{
			if(bUseBaseUVRect == true)
			{
				m_Drawable.Draw(m_buttonDrawRect, m_baseUVRect, null);
			}
		}
		else if(m_bIsBeingClicked == true)
		{
			if(m_Drawable != null)
			{
				m_Drawable.Draw(m_buttonDrawRect, m_OCUVRect, null);
			}
		}
		else if(m_bIsBeingMousedOver == true)
		{
			if(m_Drawable != null)
			{
				m_Drawable.Draw(m_buttonDrawRect, m_MOUVRect, null);
			}
		}
		
	}
	
	public bool IsBeingMousedOver()
	{
		return m_bIsBeingMousedOver;
	}
	
	public bool IsBeingClicked()
	{
		return m_bIsBeingClicked;
	}
	
	public bool WasClicked()
	{
		return m_bWasClicked;
	}
	
	public void SetEventSounds(string pressed, string released, string mouseOver)
	{
		m_pSamplePressed = pressed;
		m_pSampleReleased = released;
		m_pSampleMouseOver = mouseOver;
	}
	
	/// <summary>
	/// Reuses or creates the current slot, loads the named sound into it and plays it, then moves
	/// to the next slot modulo 6; after slot 5 it wraps to 0 and that sample is reloaded.
	/// </summary>
	protected void PlaySound(string objectName)
	{
		if(m_pGenericSounds[m_iCurrentGenericSound] == null)
		{
			m_pGenericSounds[m_iCurrentGenericSound] = new PhantomSample();
		}
		m_pGenericSounds[m_iCurrentGenericSound].LoadSound(objectName);
		m_pGenericSounds[m_iCurrentGenericSound].Play();
		m_iCurrentGenericSound = (m_iCurrentGenericSound + 1) % 6;
	}
}
