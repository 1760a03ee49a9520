/*
 * Coroutines that ramp this object's AudioSource volume up or down in fixed steps. Starting one
 * clears the other's flag, so a running fade stops at its next step when the opposite fade begins.
 */
using UnityEngine;
using System.Collections;

public class AudioFade : MonoBehaviour
{
  #region Members
  bool fadingOut;
  bool fadingIn;
  float desiredVol;

  public float fadeTimeMS = 1000.0f;
  public float updateInterval = 0.05f;
  #endregion
  #region Methods
  public AudioFade()
  {

  }
  public void Update()
  {
  }
  public IEnumerator FadeIn(float finalVol)
  {
    fadingIn = true;
    fadingOut = false;
    desiredVol = finalVol;
    AudioSource audio = GetComponent<AudioSource>();
    audio.volume = 0.0f;
    if (!audio.isPlaying)
    {
      audio.Play();
    }
    while (fadingIn && audio.volume < desiredVol)
    {
      // Each step adds updateInterval / fade seconds, 0.05 with the defaults. Reaching 1.0 takes
      // 20 steps, about one second, and a lower target takes proportionally less.
      audio.volume = Mathf.Min(audio.volume + updateInterval / (fadeTimeMS / 1000.0f), desiredVol);
      yield return new WaitForSeconds(updateInterval);
    }
    fadingIn = false;
  }
  public IEnumerator FadeOut(bool pauseAfterFade)
  {
    fadingIn = false;
    fadingOut = true;
    AudioSource audio = GetComponent<AudioSource>();
    while (fadingOut && audio.volume > 0.0f)
    {
      audio.volume -= updateInterval / (fadeTimeMS / 1000.0f);
      yield return new WaitForSeconds(updateInterval);
    }
    // Pauses only if no FadeIn interrupted the fade.
    if (fadingOut && pauseAfterFade)
    {
      audio.Pause();
    }
    fadingOut = false;
  }
  #endregion
}
