/*
 * Waits until the music playing on this object crosses into its next beat, then stops it and plays
 * the stinger clip.
 */
using UnityEngine;
using System.Collections;

public class AudioStinger : MonoBehaviour 
{
  #region Members
  public AudioClip stingerClip;
  public float bpm;//beats per minute
  #endregion
  #region Methods
  public AudioStinger()
  {
    
  }
  public void Update()
  {

  }
  public IEnumerator DoStinger()
  {
    AudioSource audio = GetComponent<AudioSource>();

    // Beat index is seconds × bpm / 60. At 120 bpm and 3.2 s it is 6, so the stinger starts near
    // 3.5 s.
    int startingBeat = (int)((audio.time) * (bpm / 60.0f));
    int currentBeat = (int)((audio.time) * (bpm / 60.0f));
    while (currentBeat <= startingBeat)
    {
      currentBeat = (int)((audio.time) * (bpm / 60.0f));
      yield return new WaitForSeconds(0.05f);
    }
    audio.Stop();
    audio.PlayOneShot(stingerClip);
  }
  #endregion
}
