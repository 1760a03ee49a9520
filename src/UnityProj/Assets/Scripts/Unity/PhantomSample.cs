/*
 * Wraps a Unity AudioSource with integer 0–100 volumes, scaled by a shared per-category master
 * volume, and adds timed fade-in and fade-out. Every constructed instance joins a static list, and
 * UpdateAllSounds calls Update on each entry to advance active fades from PhantomUtil's
 * millisecond clock. When a fade-out finishes, Update stops or pauses the sound according to the
 * stored flags. LoadSound binds the source by finding a scene object with the given name; until
 * then, or after Unload, calls that touch the source do nothing. Fades only progress while
 * UpdateAllSounds keeps being called.
 */
using UnityEngine;

public class PhantomSample
{
	/// <summary>
	/// Bit flags combined with OR; where several are set, SetFadeIn and Update test
	/// NO_PLAYBACK_CHANGE first, so it overrides the others.
	/// </summary>
	public const int	PS_AUTO_PLAY				= 1;
	public const int	PS_AUTO_LOOP				= 2;
	
	public const int	PS_PAUSE_AFTER_FADE			= 4;
	public const int	PS_STOP_AFTER_FADE			= 8;
	public const int	PS_NO_PLAYBACK_CHANGE		= 16;

	public const int PHANTOM_SAMPLE_TYPE_SFX			= 0;
	public const int PHANTOM_SAMPLE_TYPE_MUSIC			= 1;
	public const int PHANTOM_SAMPLE_TYPE_AMBIENT		= 2;
	public const int PHANTOM_SAMPLE_TYPE_AMBIENT_MUSIC  = 3;

	/// <summary>
	/// Sentinel for SetFadeOut meaning "start from currentVolume".
	/// </summary>
	public const int PHANTOM_SAMPLE_DEFAULT_VOLUME		= -1;

	protected AudioSource audioSource;
	/// <summary>
	/// Last value passed to SetVolume, before category scaling; GetVolume reads the scaled source
	/// volume instead.
	/// </summary>
	protected int currentVolume;

	protected int m_iSampleType;
	protected bool m_bFadingIn;
	protected float m_fFadeInStartTime;
	protected float m_fFadeInDuration;
	protected int m_iDestFadeInVolume;
	protected bool m_bFadingOut;
	protected float m_fFadeOutStartTime;
	protected float m_fFadeOutDuration;
	protected int m_iOriginalFadeOutVolume;
	protected int m_dwAfterFadeOutFlags;

	/// <summary>
	/// Instances stay here until RemoveFromUpdateList or Unload removes them.
	/// </summary>
	protected static PhantomArrayList<PhantomSample> currentSounds = new PhantomArrayList<PhantomSample> ();
	
	/// <summary>
	/// Master volumes are read only inside SetVolume, so changing one affects a playing sound only
	/// on its next SetVolume call.
	/// </summary>
	public static int sfxVolume = 100, musicVolume = 100, ambientVolume = 100, ambientMusicVolume = 100;
	
	/// <summary>
	/// m_iSampleType keeps its default of 0 here, which is the SFX category.
	/// </summary>
	public PhantomSample(AudioSource audioSource)
	{
		this.audioSource = audioSource;
		currentVolume = 100;
		currentSounds.Add(this);
	}
	
	public PhantomSample()
	{
		currentVolume = 100;
		m_bFadingIn = false;
		m_fFadeInStartTime = 0;
		m_fFadeInDuration = 0;
		m_bFadingOut = false;
		m_fFadeOutStartTime = 0;
		m_fFadeOutDuration = 0;
		m_iOriginalFadeOutVolume = 0;
		m_iDestFadeInVolume = 0;
		
		m_iSampleType = PHANTOM_SAMPLE_TYPE_SFX;
		currentSounds.Add(this);
	}
	
	public void RemoveFromUpdateList()
	{
		currentSounds.Remove(this);
	}
	
	public static void UpdateAllSounds()
	{
		for(int i = 0; i < currentSounds.Size(); i++)
		{
			currentSounds[i].Update();
		}
	}
	
	public void Update()
	{
		float currTime = PhantomUtil.PhantomGetTimeMS();
		
		if(m_bFadingIn)
		{
			// Example: duration 2000 ms, 500 ms elapsed, destination 80 gives 0.25 * 80 = 20; Min
			// clamps at 1 so the last step lands exactly on the destination.
			float percentDone = (currTime - m_fFadeInStartTime)/m_fFadeInDuration;
			SetVolume((int)(Mathf.Min(percentDone, 1)*m_iDestFadeInVolume));
			
			if(percentDone >= 1)
			{
				m_bFadingIn = false;
			}
		}
		//fading out
		else if(m_bFadingOut)
		{
			// Example: duration 1000 ms, starting volume 60, 250 ms elapsed gives 0.75 * 60 = 45.
			float percentDone = 1 - (currTime - m_fFadeOutStartTime)/m_fFadeOutDuration;
			SetVolume((int)(percentDone*m_iOriginalFadeOutVolume));
			
			if(percentDone <= 0)
			{
				m_bFadingOut = false;
				// With no flag set, the sound keeps playing at the faded volume.
				if((m_dwAfterFadeOutFlags & PS_NO_PLAYBACK_CHANGE) != 0) { }
				else if((m_dwAfterFadeOutFlags & PS_STOP_AFTER_FADE) != 0) Stop();
				else if((m_dwAfterFadeOutFlags & PS_PAUSE_AFTER_FADE) != 0) Pause();
			}
		}
	}

	public void Pause()
	{
		if(audioSource != null)
		{
			audioSource.Pause();
		}
	}

	public void LoadSound(string filename)
	{
		LoadSound(filename, PHANTOM_SAMPLE_TYPE_SFX);
	}
	
	public void LoadSound(string filename, int sampleType)
	{
		// If no object is found, the previous audioSource is kept, but the sample type is still
		// replaced.
		GameObject soundPlayer = GameObject.Find(filename);
			
		m_iSampleType = sampleType;
			
		if(soundPlayer != null)
		{
			audioSource = soundPlayer.GetComponent<AudioSource>();
		}
	}
	
	public void Unload()
	{
		currentSounds.Remove(this);
		audioSource = null;
	}

	public void Play()
	{
		Play(100);
	}
	
	public void Play(int vol)
	{
		m_bFadingOut = false;
		
		if(audioSource != null)
		{
			// Forces one-shot playback even if Loop was called earlier.
			audioSource.loop = false;
			SetVolume(vol);
			audioSource.Play();
		}
	}

	public void Stop()
	{
		if(audioSource != null)
		{
			audioSource.Stop();
		}
		
		m_bFadingOut = false;
		m_bFadingIn = false;
	}

	public void Loop()
	{
		Loop(100);
	}

	public void Loop(int vol)
	{
		if(audioSource != null)
		{
			audioSource.loop = true;

			// An already playing sound is neither restarted nor given the new volume.
			if(!audioSource.isPlaying)
			{	
				SetVolume(vol);
				audioSource.Play();
			}
		}
	}

	public bool IsPlaying(int index)
	{
		return IsPlaying();
	}

	public bool IsPlaying()
	{
		return audioSource != null ? audioSource.isPlaying : false;
	}

	public bool IsFading()
	{
		return m_bFadingIn || m_bFadingOut;
	}

	public void SetVolume()
	{
		SetVolume(100);
	}
	
	public void SetVolume(int vol)
	{
		currentVolume = vol;
		if(audioSource != null)
		{
			int typeDefault = 100;
			
			switch(m_iSampleType)
			{
			case PHANTOM_SAMPLE_TYPE_SFX:
				typeDefault = sfxVolume;
				break;
			case PHANTOM_SAMPLE_TYPE_MUSIC:
				typeDefault = musicVolume;
				break;
			case PHANTOM_SAMPLE_TYPE_AMBIENT:
				typeDefault = ambientVolume;
				break;
			case PHANTOM_SAMPLE_TYPE_AMBIENT_MUSIC:
				typeDefault = ambientMusicVolume;
				break;
			}
			
			// Example: vol 50 with musicVolume 80 gives 0.5 * 0.8 = 0.4; an unknown type keeps the
			// 100 default.
			audioSource.volume = ((float)(vol)/100)*((float)(typeDefault)/100);
		}
	}
	
	public void SetCurrentPosMS(int pos)
	{
		if(audioSource != null)
		{
			// Milliseconds to seconds, e.g. 1500 becomes 1.5.
			audioSource.time = (float)(pos)/1000;
		}
	}

	public int GetCurrentPosMS()
	{
		if(audioSource != null)
		{
			return (int)(audioSource.time*1000);
		}
		else
		{
			return 0;
		}
	}
	
	public void SetFadeIn(float fadeInDuration)
	{
		SetFadeIn(fadeInDuration,100,PS_AUTO_LOOP);
	}
	
	public void SetFadeIn( float fadeInDuration, int endingVol, int dwPlayStyleFlags)
	{
		m_bFadingIn = true;
		m_bFadingOut = false;
		
		
		m_fFadeInDuration = fadeInDuration;
		m_fFadeInStartTime = PhantomUtil.PhantomGetTimeMS();
		m_iDestFadeInVolume = endingVol;
		
		if((dwPlayStyleFlags & PS_NO_PLAYBACK_CHANGE) != 0)
		{
		}
		else if((dwPlayStyleFlags & PS_AUTO_PLAY) != 0)
		{
			// Zeroing first matters for AUTO_LOOP: Loop skips SetVolume when the sound is already
			// playing, so the fade still starts from silence.
			SetVolume(0);
			Play(0);
		}
		else if((dwPlayStyleFlags & PS_AUTO_LOOP) != 0)
		{
			SetVolume(0);
			Loop(0);
		}
	}

	public void SetFadeOut(float fadeOutDuration)
	{
		SetFadeOut(fadeOutDuration, PHANTOM_SAMPLE_DEFAULT_VOLUME, PS_STOP_AFTER_FADE);
	}

	public void SetFadeOut(float fadeOutDuration, int startingVol, int dwFinishFadeFlags)
	{
		m_bFadingOut = true;
		m_bFadingIn = false;
		
		m_fFadeOutDuration = fadeOutDuration;
		m_fFadeOutStartTime = PhantomUtil.PhantomGetTimeMS();
		// Default sentinel resumes from the last requested volume, so the fade begins without a
		// jump.
		m_iOriginalFadeOutVolume = (startingVol == PHANTOM_SAMPLE_DEFAULT_VOLUME) ? currentVolume : startingVol;
		m_dwAfterFadeOutFlags = dwFinishFadeFlags;
	}

	public void SetPlaybackRate(int newRate)
	{
		if(audioSource == null || audioSource.clip == null)
			return;
		
		// Pitch is the requested rate over the clip's sample rate, e.g. 88200 on a 44100 clip
		// gives pitch 2.
		float percentRate = ((float)(newRate)/(float)(audioSource.clip.frequency));
		
		audioSource.pitch = percentRate;
	}
	
	public int GetPlaybackRate()
	{
		if(audioSource == null || audioSource.clip == null)
			return 44100;

		return audioSource.clip.frequency;
	}

	public int GetPlaybackRateForToneOffset()
	{
		return GetPlaybackRateForToneOffset(0.0f);
	}
	
	public int GetPlaybackRateForToneOffset(float toneOffset)
	{
		if(audioSource == null || audioSource.clip == null)
			return 44100;

		// One equal-tempered semitone; offset 12 on a 44100 clip gives about 88200, negative
		// offsets lower the rate.
		float semitoneRatio = 1.0594631f;
		
		if(toneOffset > 0)
		{
			return (int)(audioSource.clip.frequency*Mathf.Pow(semitoneRatio,toneOffset));
		}
		else
		{
			return (int)(audioSource.clip.frequency*Mathf.Pow(semitoneRatio,toneOffset));
		}
	}
	
	//get volume
	public int GetVolume()
	{
		// Returns the category-scaled value truncated, e.g. SetVolume(50) with sfxVolume 80 gives
		// about 40, not 50.
		return (audioSource != null)? (int)(audioSource.volume * 100) : 0;
	}
	
	public void SetPan(float fPan)
	{
		if(audioSource != null)
		{
			audioSource.pan = fPan;
		}
	}

	public void SetToneOffset(float offset)
	{
		// The rate round-trip makes pitch equal to the semitone ratio raised to offset, up to
		// integer truncation of the rate.
		SetPlaybackRate(GetPlaybackRateForToneOffset(offset));
	}
}
