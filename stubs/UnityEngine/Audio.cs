// Stand-in for Unity's AudioSource and AudioClip: only the members that src/ calls. Nothing is
// heard: an AudioSource keeps what it is given, and Engine.Frame moves a playing one's time on.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int frequency = 44100;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioClip lastOneShot;
		public bool loop;
		public bool isPlaying;
		public float time;
		public float pitch = 1f;
		public float pan;
		private float m_fVolume = 1f;

		public float volume
		{
			get { return m_fVolume; }
			set { m_fVolume = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			lastOneShot = clip;
		}
	}
}
