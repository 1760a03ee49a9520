/*
 * Drives PhantomSample, sprite sound actions, AudioFade and AudioStinger against AudioSource
 * objects the tests create, moving game time with Play.Frames at 1/60 s per frame. A sample is
 * bound to a source by GameObject name when loaded, so each source is created before its sample.
 * The sprite-action tests depend on SoundSpriteGame updating its sprite every frame. The per-type
 * volumes are static and are set back to 100 in finally blocks.
 */
using UnityEngine;
using Xunit;

// A game that updates one sprite each frame, as the games update theirs in UpdateGame.
public class SoundSpriteGame : GameTemplate
{
	public PhantomSprite sprite;

	public override void InitGraphics()
	{
		base.InitGraphics();
		// The sprite is never drawn; only its action queue is used.
		sprite = new PhantomSprite(m_pStartScreenTexture);
	}

	public override void UpdateGame()
	{
		// Updating the sprite each frame is what lets its queued sound actions fire.
		sprite.Update();
		base.UpdateGame();
	}
}

public class SoundTests
{
	static AudioSource Source(string name)
	{
		return new GameObject(name).AddComponent<AudioSource>();
	}

	static PhantomSample Sample(string name, int type)
	{
		PhantomSample sample = new PhantomSample();
		sample.LoadSound(name, type);
		return sample;
	}

	[Fact]
	public void SampleFadeInAndFadeOutMoveWithTheGameFrames()
	{
		Play play = new Play(typeof(GameTemplate));
		AudioSource music = Source("Music");
		PhantomSample sample = new PhantomSample();
		sample.LoadSound("Music");
		// Fades over 1000 ms to 80 percent, starting playback from volume 0 without looping.
		sample.SetFadeIn(1000, 80, PhantomSample.PS_AUTO_PLAY);
		Assert.True(music.isPlaying && !music.loop);
		Assert.Equal(0f, music.volume);
		play.Frames(30);
		Assert.InRange(music.volume, 0.37f, 0.43f);
		play.Frames(32);
		// Sixty-two frames pass the 1000 ms end, so the volume settles on 0.8 and the fading
		// stops.
		Assert.Equal(0.8f, music.volume, 3);
		Assert.False(sample.IsFading());

		// a sample made from a source fades out from the source's volume too
		AudioSource playing = Source("Playing");
		playing.Play();
		PhantomSample wrapped = new PhantomSample(playing);
		sample.SetFadeOut(500);
		wrapped.SetFadeOut(500, PhantomSample.PHANTOM_SAMPLE_DEFAULT_VOLUME, PhantomSample.PS_STOP_AFTER_FADE);
		play.Frames(15);
		// After 250 ms both are halfway down from 0.8 and 1: about 0.4 and 0.5.
		Assert.InRange(music.volume, 0.37f, 0.43f);
		Assert.InRange(playing.volume, 0.47f, 0.53f);
		Assert.True(sample.IsPlaying() && wrapped.IsPlaying());
		play.Frames(17);
		Assert.False(sample.IsPlaying() || wrapped.IsPlaying());
		// After the fade both have stopped and the loaded sample is rewound.
		Assert.Equal(0f, music.volume);
		Assert.Equal(0f, music.time);
	}

	[Fact]
	public void SampleVolumeIsTheAskedPercentOfItsTypeVolumeAndPlayLoopPauseStop()
	{
		Play play = new Play(typeof(GameTemplate));
		AudioSource src = Source("Sound");
		PhantomSample sample = new PhantomSample();
		try
		{
			PhantomSample.sfxVolume = 50;
			PhantomSample.musicVolume = 40;
			PhantomSample.ambientVolume = 30;
			PhantomSample.ambientMusicVolume = 20;
			// Play(50) asks for half of each type's volume: 50% of 50, 40, 30 and 20, for types 0
			// to 3.
			float[] expected = { 0.25f, 0.2f, 0.15f, 0.1f };
			for (int type = 0; type < 4; type++)
			{
				sample.LoadSound("Sound", type);
				sample.Play(50);
				Assert.Equal(expected[type], src.volume, 3);
			}
			sample.LoadSound("Sound");
			sample.Play();
			Assert.Equal(0.5f, src.volume, 3);
		}
		finally
		{
			PhantomSample.sfxVolume = PhantomSample.musicVolume = PhantomSample.ambientVolume = PhantomSample.ambientMusicVolume = 100;
		}

		Assert.True(sample.IsPlaying() && !src.loop);
		play.Frames(30);
		sample.Pause();
		Assert.False(sample.IsPlaying());
		// Thirty frames of playback put the source about 0.5 s in, and pausing keeps that
		// position.
		Assert.InRange(src.time, 0.45f, 0.55f);
		sample.Loop(60);
		Assert.True(sample.IsPlaying() && src.loop);
		Assert.Equal(0.6f, src.volume, 3);
		sample.Loop(20);
		// A second Loop while already playing changes neither volume nor position.
		Assert.Equal(0.6f, src.volume, 3);
		Assert.InRange(src.time, 0.45f, 0.55f);
		sample.Stop();
		Assert.False(sample.IsPlaying());
		Assert.Equal(0f, src.time);

		PhantomSample missing = Sample("NoSuchObject", PhantomSample.PHANTOM_SAMPLE_TYPE_SFX);
		missing.Play();
		// With no object of that name, Play does nothing.
		Assert.False(missing.IsPlaying());
	}

	[Fact]
	public void SampleFadeFlagsEndVolumesAndTypeVolume()
	{
		Play play = new Play(typeof(GameTemplate));
		AudioSource a = Source("A"), b = Source("B"), c = Source("C"), d = Source("D");
		PhantomSample sa = Sample("A", 0), sb = Sample("B", 0), sc = Sample("C", 0);
		PhantomSample sd = Sample("D", PhantomSample.PHANTOM_SAMPLE_TYPE_MUSIC);
		sa.SetFadeIn(100);
		// PS_NO_PLAYBACK_CHANGE fades to 50 percent without starting the source.
		sb.SetFadeIn(100, 50, PhantomSample.PS_NO_PLAYBACK_CHANGE);
		sc.SetFadeIn(110, 60, PhantomSample.PS_AUTO_PLAY);
		Assert.True(a.isPlaying && a.loop);
		Assert.False(b.isPlaying);
		play.Frames(10);
		Assert.Equal(1f, a.volume, 3);
		Assert.Equal(0.5f, b.volume, 3);
		Assert.False(b.isPlaying);
		Assert.Equal(0.6f, c.volume, 3);

		// The middle argument is the start volume: one frame of a 100 ms fade from 0.8 leaves
		// about 0.8 * (1 - 16.7 / 100) = 0.67, and the fade ends in a pause that keeps the
		// position.
		sa.SetFadeOut(100, 80, PhantomSample.PS_PAUSE_AFTER_FADE);
		sc.SetFadeOut(100, PhantomSample.PHANTOM_SAMPLE_DEFAULT_VOLUME, PhantomSample.PS_NO_PLAYBACK_CHANGE);
		play.Frames(1);
		Assert.InRange(a.volume, 0.6f, 0.8f);
		play.Frames(10);
		Assert.False(a.isPlaying);
		Assert.True(a.time > 0f);
		Assert.True(c.isPlaying);
		// c faded from its current volume and is left playing silently.
		Assert.Equal(0f, c.volume);

		try
		{
			PhantomSample.musicVolume = 50;
			sd.Loop(80);
			// Loop(80) at a music volume of 50 gives 0.4.
			Assert.Equal(0.4f, d.volume, 3);
			sd.SetFadeOut(1000);
			play.Frames(1);
			// One frame of a 1000 ms fade from 0.4 leaves about 0.393.
			Assert.InRange(d.volume, 0.38f, 0.4f);
		}
		finally
		{
			PhantomSample.musicVolume = 100;
			sd.Stop();
		}
	}

	[Fact]
	public void SampleToneOffsetAndPositionInMilliseconds()
	{
		Play play = new Play(typeof(GameTemplate));
		AudioSource src = Source("Tone");
		src.clip = new AudioClip();
		PhantomSample sample = Sample("Tone", 0);
		sample.SetCurrentPosMS(1500);
		Assert.Equal(1.5f, src.time);
		sample.Play();
		play.Frames(60);
		// Sixty frames, one second, on from 1500 ms.
		Assert.InRange(sample.GetCurrentPosMS(), 2490, 2510);
		sample.SetToneOffset(12);
		// The offset is in semitones: 12 doubles the pitch and -12 halves it.
		Assert.Equal(2f, src.pitch, 3);
		sample.SetToneOffset(-12);
		Assert.Equal(0.5f, src.pitch, 3);
	}

	[Fact]
	public void SpriteSoundActionsStartAtTheirTimesAndFadeWithTheFrames()
	{
		Play play = new Play(typeof(SoundSpriteGame));
		play.Frames(1);
		PhantomSprite sprite = ((SoundSpriteGame)play.game).sprite;
		AudioSource hit = Source("Hit"), music = Source("Music");
		PhantomSample sHit = Sample("Hit", 0), sMusic = Sample("Music", 0);
		float now = PhantomUtil.PhantomGetTimeMS();
		sprite.QueuePlaySound(now + 100, sHit);
		sprite.QueueFadeInSound(now + 200, 500, sMusic, true, 80);
		// The fade-in from 200 ms loops and reaches 80 percent at 700 ms; the fade-out from 1000
		// ms ends at 1500 ms.
		sprite.QueueFadeOutSound(now + 1000, 500, sMusic, false);

		play.Frames(5);
		// Five frames is about 83 ms, before the 100 ms start; seven is about 117 ms.
		Assert.False(hit.isPlaying);
		play.Frames(2);
		Assert.True(hit.isPlaying && !hit.loop);
		Assert.False(music.isPlaying);
		play.Frames(6);
		Assert.True(music.isPlaying && music.loop);
		Assert.InRange(music.volume, 0f, 0.1f);
		play.Frames(45);
		Assert.Equal(0.8f, music.volume, 3);
		play.Frames(17);
		// At about 1250 ms the fade-out is halfway: near 0.4.
		Assert.InRange(music.volume, 0.35f, 0.5f);
		Assert.True(music.isPlaying);
		play.Frames(18);
		Assert.False(music.isPlaying);
		// Past 1500 ms the false flag has stopped and rewound the music.
		Assert.Equal(0f, music.time);
	}

	[Fact]
	public void SpriteSoundActionLoopAndPauseFlags()
	{
		Play play = new Play(typeof(SoundSpriteGame));
		PhantomSprite sprite = ((SoundSpriteGame)play.game).sprite;
		AudioSource a = Source("A"), b = Source("B");
		PhantomSample sa = Sample("A", 0), sb = Sample("B", 0);
		float now = PhantomUtil.PhantomGetTimeMS();
		sprite.QueuePlaySound(now + 50, sa, true);
		// Both start at 50 ms: a loops through its true flag, and b plays once while fading to 50
		// percent by 150 ms.
		sprite.QueueFadeInSound(now + 50, 100, sb, false, 50);
		sprite.QueueFadeOutSound(now + 300, 100, sa, true);
		play.Frames(5);
		Assert.True(a.isPlaying && a.loop);
		Assert.True(b.isPlaying && !b.loop);
		play.Frames(10);
		Assert.Equal(0.5f, b.volume, 3);
		play.Frames(15);
		Assert.False(a.isPlaying);
		// The true flag pauses a; it ran from 50 ms to about 400 ms, so its position stays past
		// 0.25 s.
		Assert.True(a.time > 0.25f);
	}

	[Fact]
	public void AudioFadeFadesInToItsVolumeAndOutToAPause()
	{
		Play play = new Play(typeof(GameTemplate));
		GameObject go = new GameObject("Music");
		AudioSource src = go.AddComponent<AudioSource>();
		AudioFade fade = go.AddComponent<AudioFade>();
		// FadeIn starts playback at once and raises the volume to the given level.
		fade.StartCoroutine(fade.FadeIn(1f));
		Assert.True(src.isPlaying);
		play.Frames(30);
		Assert.InRange(src.volume, 0.35f, 0.6f);
		play.Frames(50);
		Assert.Equal(1f, src.volume);

		// FadeOut(true) lowers the volume to 0 and then pauses, keeping the position.
		fade.StartCoroutine(fade.FadeOut(true));
		play.Frames(30);
		Assert.InRange(src.volume, 0.4f, 0.65f);
		Assert.True(src.isPlaying);
		play.Frames(60);
		Assert.Equal(0f, src.volume);
		Assert.False(src.isPlaying);
		Assert.True(src.time > 1f);
	}

	[Fact]
	public void AudioFadeEndsAtItsVolumeAndOneFadeStopsTheOther()
	{
		Play play = new Play(typeof(GameTemplate));
		GameObject go = new GameObject("Music");
		AudioSource src = go.AddComponent<AudioSource>();
		AudioFade fade = go.AddComponent<AudioFade>();
		fade.fadeTimeMS = 500;
		fade.StartCoroutine(fade.FadeIn(0.25f));
		play.Frames(30);
		// With fadeTimeMS at 500, thirty frames complete the fade, landing on 0.25.
		Assert.Equal(0.25f, src.volume, 3);
		fade.StartCoroutine(fade.FadeOut(false));
		play.Frames(30);
		Assert.Equal(0f, src.volume);
		// FadeOut(false) reaches 0 and leaves the source playing.
		Assert.True(src.isPlaying);

		fade.StartCoroutine(fade.FadeIn(1f));
		play.Frames(24);
		float from = src.volume;
		fade.StartCoroutine(fade.FadeOut(true));
		play.Frames(9);
		// A fade-out started mid fade-in takes over: nine frames later the volume has fallen by
		// more than 0.2.
		Assert.True(src.volume < from - 0.2f);
		Assert.True(src.volume > 0f);
		fade.StartCoroutine(fade.FadeIn(1f));
		// A fade-in started during the pausing fade-out cancels the pause, and the volume ends at
		// 1.
		play.Frames(40);
		Assert.True(src.isPlaying);
		Assert.Equal(1f, src.volume);
	}

	[Fact]
	public void AudioStingerStopsTheMusicOnItsNextBeatAndPlaysOnce()
	{
		Play play = new Play(typeof(GameTemplate));
		GameObject go = new GameObject("Music");
		AudioSource src = go.AddComponent<AudioSource>();
		AudioStinger stinger = go.AddComponent<AudioStinger>();
		stinger.bpm = 120;
		stinger.stingerClip = new AudioClip();
		src.Play();
		// At 120 bpm a beat lasts 0.5 s, so from 0.7 s the next beat is 0.3 s, or 18 frames,
		// ahead.
		src.time = 0.7f;
		stinger.StartCoroutine(stinger.DoStinger());
		play.Frames(17);
		Assert.True(src.isPlaying);
		// Seventeen frames reach about 0.983 s, still before the beat.
		Assert.Null(src.lastOneShot);
		play.Frames(10);
		Assert.False(src.isPlaying);
		// After the beat the music has stopped and the stinger clip has been played once as a
		// one-shot.
		Assert.Same(stinger.stingerClip, src.lastOneShot);
	}
}
