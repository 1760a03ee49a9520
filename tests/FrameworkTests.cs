using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// A game as a product would write one with the framework parts that no game in src/ uses.
public class FrameworkGame : Base2DGame
{
	/// <summary>
	/// Play.LoadLevel fills these public Texture2D fields with 256x256 placeholders named after the
	/// field, before Awake runs. That is why Show reports "gfxButton" and "gfxSymbols".
	/// </summary>
	public Texture2D gfxButton, gfxSymbols;
	public PhantomButton button;
	public PhantomSprite sprite;
	public AnimatingSymbol symbol;
	public bool symbolAnimating;

	/// <summary>
	/// Each part is null-checked, so a test sets only the one it needs. The symbol is always drawn
	/// centred at (0.5, 0.5), and symbolAnimating is passed to DrawMid, which draws the start frame
	/// while it is false.
	/// </summary>
	public override void UpdateGame()
	{
		if (button != null)
			button.Draw();
		if (sprite != null)
		{
			sprite.Update();
			sprite.Draw();
		}
		if (symbol != null)
		{
			symbol.Update();
			symbol.DrawMid(0.5f, 0.5f, symbolAnimating, null);
		}
	}

	public override void HandleInput()
	{
		base.HandleInput();
		if (button != null)
			button.Update();
	}
}

public class FrameworkTests
{
	static FrameworkGame Scene(out Play play)
	{
		// The Play constructor resets the engine and Time.time, then loads level 0, so Awake has
		// run but no frame, Start or Update has yet.
		play = new Play(typeof(FrameworkGame));
		return (FrameworkGame)play.game;
	}

	// base, moused-over, clicked and disabled parts are the texture's four quarter-height strips
	static PhantomButton Button(FrameworkGame game)
	{
		// This rect is centred at (0.5, 0.45) with size 0.2 by 0.1, which is exactly what
		// ButtonShown expects. The same rect is passed as both of the button's first two rects.
		PhantomRect r = new PhantomRect(0.4f, 0.4f, 0.2f, 0.1f);
		return new PhantomButton(r, r, new PhantomTexture(game.gfxButton), Strip(0), Strip(1), Strip(2));
	}

	static PhantomRect Strip(int i)
	{
		// Strip i starts i quarters down the texture. For example, Strip(2) is (0, 0.5, 1, 0.25),
		// which Show prints as "uv 0 0.5 1 0.25" because it reports 1 - v1 as the top.
		return new PhantomRect(0f, i * 0.25f, 1f, 0.25f);
	}

	static readonly string[] Quarters = { "0", "0.25", "0.5", "0.75" };

	static string ButtonShown(int strip)
	{
		// This follows Show's format: texture name, uv left, top, width and height, then centre,
		// size and alpha. There is no rotation suffix because the button is not turned.
		return "gfxButton uv 0 " + Quarters[strip] + " 1 0.25 at 0.5 0.45 size 0.2 0.1 alpha 1";
	}

	[Fact]
	public void ButtonShowsHoverAndPressAndReportsTheClickWhereReleased()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		game.button = Button(game);
		List<ButtonEvent> events = new List<ButtonEvent>();
		game.button.buttonEventHandler = e => events.Add(e);
		play.Frames(2);
		Assert.Equal(new[] { ButtonShown(0) }, Play.Show());

		// The mouse command already plays one frame itself. The extra frame lets the hover strip
		// appear.
		play.Command("mouse 0.5 0.45");
		play.Frames(1);
		Assert.Equal(new[] { ButtonShown(1) }, Play.Show());
		// Input is set directly rather than with "click", so the button stays held across both
		// frames. No event fires while it is held.
		Input.SetMouseButton(0, true);
		play.Frames(2);
		Assert.Equal(new[] { ButtonShown(2) }, Play.Show());
		Assert.Empty(events);

		// GetMouseButtonUp is true only in this frame, so WasClicked is true here and false one
		// frame later. The event carries the mouse point at release.
		Input.SetMouseButton(0, false);
		play.Frames(1);
		Assert.True(game.button.WasClicked());
		Assert.Single(events);
		Assert.Equal(0.5f, events[0].p.x, 3);
		Assert.Equal(0.45f, events[0].p.y, 3);
		play.Frames(1);
		Assert.False(game.button.WasClicked());
		Assert.Equal(new[] { ButtonShown(1) }, Play.Show());
	}

	[Fact]
	public void ButtonKeybindClicksAnywhereAndDisabledButtonNeitherClicksNorHovers()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		game.button = Button(game);
		int events = 0;
		game.button.buttonEventHandler = e => events++;
		game.button.SetKeybind(KeyCode.A);
		// The point (0.1, 0.1) is outside the rect, so the click gives no event. The keybind acts
		// wherever the mouse is: holding A fires nothing, and the frame after its release fires
		// one click.
		play.Command("mouse 0.1 0.1");
		play.Command("click");
		Assert.Equal(0, events);
		Input.SetKey(KeyCode.A, true);
		play.Frames(1);
		Assert.Equal(0, events);
		Input.SetKey(KeyCode.A, false);
		play.Frames(1);
		Assert.True(game.button.WasClicked());
		Assert.Equal(1, events);

		// held inside, released outside: no click
		play.Command("mouse 0.5 0.45");
		Input.SetMouseButton(0, true);
		play.Frames(1);
		// The mouse command plays a frame with the button still held, so the pointer leaves the
		// rect before the release.
		play.Command("mouse 0.7 0.45");
		Input.SetMouseButton(0, false);
		play.Frames(1);
		Assert.False(game.button.WasClicked());
		Assert.Equal(1, events);

		// A disabled button ignores the click and the key. With no disabled strip given it shows
		// strip 0, and it shows strip 3 once AddDisabledUVRect supplies one.
		game.button.SetEnabled(false);
		play.Command("mouse 0.5 0.45");
		play.Command("click");
		play.Command("press A");
		Assert.False(game.button.WasClicked());
		Assert.Equal(1, events);
		Assert.Equal(new[] { ButtonShown(0) }, Play.Show());
		game.button.AddDisabledUVRect(Strip(3));
		play.Frames(1);
		Assert.Equal(new[] { ButtonShown(3) }, Play.Show());
	}

	[Fact]
	public void ButtonPlaysItsHoverPressAndReleaseSoundsFromSceneObjects()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		game.button = Button(game);
		string[] names = { "sndPress", "sndRelease", "sndOver" };
		AudioSource[] sources = names.Select(n => new GameObject(n).AddComponent<AudioSource>()).ToArray();
		game.button.SetEventSounds(names[0], names[1], names[2]);
		Func<string> playing = () => string.Join(" ", sources.Select(s => s.isPlaying ? "1" : "0"));
		play.Frames(1);
		Assert.Equal("0 0 0", playing());
		play.Command("mouse 0.5 0.45");
		// The hover sound starts within the mouse command's own frame.
		Assert.Equal("0 0 1", playing());
		Input.SetMouseButton(0, true);
		play.Frames(1);
		Assert.Equal("1 0 1", playing());
		Input.SetMouseButton(0, false);
		play.Frames(1);
		Assert.Equal("1 1 1", playing());
	}

	static GameObject SparkPrefab()
	{
		GameObject prefab = new GameObject("Spark");
		prefab.AddComponent<MeshFilter>();
		// Show prints the name "spark" for the particles. The prefab's MeshFilter gets no mesh
		// here.
		prefab.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D(64, 64) { name = "spark" };
		prefab.AddComponent<PhantomUnityParticle>();
		return prefab;
	}

	// an emitter with fixed values where it has ranges
	static PhantomParticleEmitter Emitter(float x, float y)
	{
		PhantomParticleEmitter emitter = new PhantomParticleEmitter();
		emitter.particlePrefab = SparkPrefab();
		emitter.emitterLocation = new PhantomPoint(x, y);
		emitter.particleLifetimeMin = emitter.particleLifetimeMax = 1000f;
		emitter.xVelMin = emitter.xVelMax = 0.12f;
		emitter.yVelMin = emitter.yVelMax = 0.06f;
		emitter.yAccelMin = emitter.yAccelMax = 0f;
		emitter.startScaleMin = emitter.startScaleMax = 0.5f;
		emitter.endScaleMin = emitter.endScaleMax = 1.5f;
		emitter.rotateRateMin = emitter.rotateRateMax = 0f;
		return emitter;
	}

	static PhantomSprite Sprite(float x, float y, params PhantomParticleEmitter[] emitters)
	{
		PhantomParticleSystem system = new PhantomParticleSystem();
		foreach (PhantomParticleEmitter emitter in emitters)
			system.AddEmitter(emitter);
		PhantomSprite sprite = new PhantomSprite(system);
		sprite.SetMidPosition(x, y);
		sprite.QueueStartAnimation(PhantomUtil.PhantomGetTimeMS());
		return sprite;
	}

	// the prefab runs in the stand-in's scene too, as a particle of no size
	static IEnumerable<string> Sparks()
	{
		// Only "spark" lines with a nonzero size count as emitted particles.
		return Play.Show().Where(s => s.StartsWith("spark") && !s.Contains("size 0 0"));
	}

	static List<PhantomUnityParticle> Particles(PhantomParticleEmitter emitter)
	{
		// Destroyed objects leave Engine.LiveObjects, so this count falls when a particle's
		// lifetime ends.
		return Engine.LiveObjects().Select(go => go.GetComponent<PhantomUnityParticle>()).Where(p => p != null && p.emitter == emitter).ToList();
	}

	[Fact]
	public void ParticleFromAnEmitterInASpriteMovesGrowsFadesAndIsDestroyedAfterItsLifetime()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		PhantomParticleEmitter emitter = Emitter(0.3f, 0.4f);
		emitter.emitterQuota = 1;
		emitter.emissionDuration = 500f;
		PhantomParticleEmitter wavy = Emitter(0.3f, 0.4f);
		wavy.emitterQuota = 1;
		wavy.emissionDuration = 500f;
		wavy.bWavy = true;
		wavy.amplitude = 0.05f;
		wavy.period = 2000f;
		game.sprite = Sprite(0.5f, 0.5f, emitter, wavy);
		// started in the 1st frame of 125 ms, emitted in the 2nd, half its lifetime old after the 6th:
		// moved by its velocity, scale 0.5 -> 1.5 of 64 pixels, fade 1 -> 0; the wavy one a quarter
		// period in, so 0.05 off its path at right angles to its velocity (0.12, 0.06)
		for (int i = 0; i < 6; i++)
			Engine.Frame(0.125f);
		// At 500 ms the plain particle is at (0.3 + 0.12 * 0.5, 0.4 + 0.06 * 0.5) = (0.36, 0.43).
		// Its scale is 1.0 of 64 px, so its size is 64/1280 = 0.05 by 64/720 = 0.0889. The wavy
		// one is shifted 0.05 along (-0.06, 0.12)/0.1342, by (-0.0224, 0.0447).
		Assert.Equal(new[] { "spark uv 0 0 1 1 at 0.3376 0.4747 size 0.05 0.0889 alpha 0.5", "spark uv 0 0 1 1 at 0.36 0.43 size 0.05 0.0889 alpha 0.5" },
			Sparks().OrderBy(l => l));

		for (int i = 0; i < 5; i++)
			Engine.Frame(0.125f);
		// Eleven frames give 9 frames of 125 ms after emission, which is 1125 ms and past the 1000
		// ms lifetime. Both particles are gone, and emittedParticles drops back to 0.
		Assert.Empty(Particles(emitter));
		Assert.Empty(Particles(wavy));
		Assert.Equal(0, emitter.emittedParticles);
	}

	[Fact]
	public void ParticleEmitterKeepsToItsRateQuotaAndEmissionTime()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		PhantomParticleEmitter emitter = Emitter(0.5f, 0.5f);
		emitter.emissionRate = 60f;
		emitter.emitterQuota = 5;
		emitter.emissionDuration = 700f;
		emitter.particleLifetimeMin = emitter.particleLifetimeMax = 300f;
		game.sprite = Sprite(0.5f, 0.5f, emitter);
		// 125 ms frames: started in the 1st, then 125 / 60 gives 2 a frame, each living 300 ms;
		// at most 5 alive (the 250 ms waited at the quota give 4, with room for 2); none after 700 ms
		List<int> alive = new List<int>();
		for (int i = 0; i < 9; i++)
		{
			Engine.Frame(0.125f);
			// emittedParticles always matches the live objects, so it counts particles alive, not
			// particles ever emitted.
			Assert.Equal(emitter.emittedParticles, Particles(emitter).Count);
			alive.Add(emitter.emittedParticles);
		}
		Assert.Equal(new[] { 0, 2, 4, 5, 3, 3, 2, 2, 0 }, alive);
	}

	[Fact]
	public void ParticleEmitterPlacesOnPointCircleOrRectangleWithVelocityFromRangesOrAngle()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		PhantomParticleEmitter point = Emitter(0.2f, 0.3f), circle = Emitter(0.5f, 0.5f), rect = Emitter(0.5f, 0.5f), angle = Emitter(0.5f, 0.5f);
		point.xVelMin = -0.2f;
		point.xVelMax = 0.1f;
		point.yVelMin = 0.3f;
		point.yVelMax = 0.4f;
		circle.emitterType = PhantomParticleEmitter.EMITTER_TYPE_CIRCLE;
		rect.emitterType = PhantomParticleEmitter.EMITTER_TYPE_RECT;
		rect.emitterRectWidth = 0.2f;
		rect.emitterRectHeight = 0.1f;
		angle.bUseAngleSpread = true;
		angle.velMin = angle.velMax = 0.3f;
		angle.angleDegrees = 90f;
		angle.spreadDegrees = 60f;
		PhantomParticleEmitter[] emitters = { point, circle, rect, angle };
		foreach (PhantomParticleEmitter emitter in emitters)
			emitter.emissionRate = 10f;
		// the sprite at (0.6, 0.5) moves each emitter's point 0.1 right
		game.sprite = Sprite(0.6f, 0.5f, emitters);
		Engine.Frame(0.125f);
		Engine.Frame(0.125f);
		foreach (PhantomParticleEmitter emitter in emitters)
			Assert.Equal(12, Particles(emitter).Count);
		foreach (PhantomUnityParticle p in Particles(point))
		{
			Assert.Equal(0.3f, p.initialPosition.x, 5);
			Assert.Equal(0.3f, p.initialPosition.y, 5);
			Assert.InRange(p.xVel, -0.2f, 0.1f);
			Assert.InRange(p.yVel, 0.3f, 0.4f);
		}
		foreach (PhantomUnityParticle p in Particles(circle))
		{
			// Each particle lies 0.1 from the shifted centre (0.6, 0.5) once its y distance is
			// divided by 1.3333.
			float dx = p.initialPosition.x - 0.6f, dy = (p.initialPosition.y - 0.5f) / 1.3333f;
			Assert.Equal(0.1f, (float)Math.Sqrt(dx * dx + dy * dy), 4);
		}
		foreach (PhantomUnityParticle p in Particles(rect))
		{
			float dx = Math.Abs(p.initialPosition.x - 0.6f), dy = Math.Abs(p.initialPosition.y - 0.5f);
			// A point lies on the border of the 0.2 by 0.1 rectangle around (0.6, 0.5) if it is on
			// a side edge (dx 0.1) or on the top or bottom edge (dy 0.05).
			Assert.True((Math.Abs(dx - 0.1f) < 1e-5f && dy <= 0.05f + 1e-5f) || (Math.Abs(dy - 0.05f) < 1e-5f && dx <= 0.1f + 1e-5f), dx + " " + dy);
		}
		// 90 degrees is to the right, the spread 30 degrees either way
		foreach (PhantomUnityParticle p in Particles(angle))
		{
			Assert.Equal(0.3f, (float)Math.Sqrt(p.xVel * p.xVel + p.yVel * p.yVel), 4);
			// Each particle's speed is 0.3, and its direction, by Atan2, is within 30 degrees of
			// the x axis.
			Assert.InRange(Math.Atan2(p.yVel, p.xVel) * 180 / Math.PI, -30.001, 30.001);
		}
	}

	[Fact]
	public void ParticleAcceleratesAndChangesColourInFrontOfTheGamesDrawing()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		game.button = Button(game);
		PhantomParticleEmitter emitter = Emitter(0.3f, 0.4f);
		emitter.emitterQuota = 1;
		emitter.xAccelMin = emitter.xAccelMax = 0.4f;
		emitter.startColorMin = emitter.startColorMax = new PhantomColor(1f, 0f, 0f, 1f);
		emitter.endColorMin = emitter.endColorMax = new PhantomColor(0f, 0f, 1f, 1f);
		game.sprite = Sprite(0.5f, 0.5f, emitter);
		// With 0.25 s frames, the particle is emitted in the second frame and is 0.5 s old after
		// the fourth. That gives x = 0.3 + 0.06 + 0.05 = 0.41 and y = 0.4 + 0.03 = 0.43.
		Engine.Frame(0.25f);
		Engine.Frame(0.25f);
		Engine.Frame(0.25f);
		Engine.Frame(0.25f);
		// emitted in the 2nd frame, now 0.5 s old: x = 0.3 + 0.12 * 0.5 + 0.4 * 0.5 * 0.5 / 2, colour halfway
		Color c = Particles(emitter).Single().GetComponent<MeshFilter>().mesh.colors[0];
		Assert.Equal(0.5f, c.r, 4);
		Assert.Equal(0f, c.g, 4);
		Assert.Equal(0.5f, c.b, 4);
		Assert.StartsWith("spark uv 0 0 1 1 at 0.41 0.43 ", Sparks().Single());
		// Show lists back to front, so the button coming first means the particle is drawn in
		// front of it.
		Assert.StartsWith("gfxButton", Play.Show()[0]);
	}

	[Fact]
	public void ScreenShakeMovesWithinFuryEveryUpdateRateAndPutsTheObjectBack()
	{
		// This test builds no game. The first frame runs the ScreenShake's Start before the
		// coroutine begins.
		Engine.Reset();
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(10f, 20f, -5f);
		ScreenShake shake = camera.AddComponent<ScreenShake>();
		shake.fury = 2;
		shake.updateRate = 0.1f;
		Engine.Frame(0.04f);
		shake.StartCoroutine(shake.Shake(300f));
		// resumed 0.12 s and 0.24 s after Shake; at 0.36 s its 300 ms are over
		List<Vector3> seen = new List<Vector3>();
		for (int i = 0; i < 10; i++)
		{
			seen.Add(camera.transform.position);
			Engine.Frame(0.04f);
		}
		foreach (Vector3 v in seen.Take(9))
		{
			Assert.InRange(v.x - 10f, -2f, 2f);
			Assert.InRange(v.y - 20f, -2f, 2f);
			Assert.Equal(-5f, v.z);
		}
		// With 0.1 s updates on 0.04 s frames, a resume comes every third frame (0.12 s), so
		// positions repeat in runs of three. The last one is back at the starting point.
		Assert.Equal(seen[0], seen[1]);
		Assert.Equal(seen[0], seen[2]);
		Assert.Equal(seen[3], seen[4]);
		Assert.Equal(seen[3], seen[5]);
		Assert.Equal(seen[6], seen[8]);
		Assert.Equal(new Vector3(10f, 20f, -5f), seen[9]);
		Assert.Equal(new Vector3(10f, 20f, -5f), camera.transform.position);
	}

	[Fact]
	public void FramesPerSecondShowsTheRateEveryHalfSecond()
	{
		Engine.Reset();
		GameObject go = new GameObject("FPS");
		GUIText text = go.AddComponent<GUIText>();
		go.AddComponent<FramesPerSecond>();
		// 31 frames of 1/64 s make 0.484 s, so no rate is shown yet. The 32nd frame reaches 0.5 s
		// and shows 32 / 0.5 = 64. Three 0.125 s frames leave the text unchanged, and the fourth
		// reaches 0.5 s and shows 4 / 0.5 = 8.
		for (int i = 0; i < 31; i++)
			Engine.Frame(1f / 64f);
		Assert.Null(text.text);
		Engine.Frame(1f / 64f);
		Assert.Equal(64f.ToString("f2"), text.text);
		for (int i = 0; i < 3; i++)
			Engine.Frame(0.125f);
		Assert.Equal(64f.ToString("f2"), text.text);
		Engine.Frame(0.125f);
		Assert.Equal(8f.ToString("f2"), text.text);
	}

	[Fact]
	public void FramesPerSecondWithoutGUITextSaysSoAndStops()
	{
		Engine.Reset();
		FramesPerSecond fps = new GameObject("FPS").AddComponent<FramesPerSecond>();
		// Debug.Log writes to Console.Error, so that stream is captured and restored in finally.
		// Once disabled, Engine.Runs skips the script, so the second frame logs nothing more.
		TextWriter old = Console.Error;
		StringWriter err = new StringWriter();
		Console.SetError(err);
		try
		{
			Engine.Frame(0.5f);
			Engine.Frame(0.5f);
		}
		finally
		{
			Console.SetError(old);
		}
		Assert.Equal("FramesPerSecond needs a GUIText component!" + Environment.NewLine, err.ToString());
		Assert.False(fps.enabled);
	}

	[Fact]
	public void UtilHashesMakesRandomLettersAndOrdinals()
	{
		// Standard MD5 digests of the empty string and the pangram, plus one non-ASCII input.
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Util.Md5Sum(""));
		Assert.Equal("9e107d9d372bb6826bd81d3542a419d6", Util.Md5Sum("The quick brown fox jumps over the lazy dog"));
		Assert.Equal("7ee7f78b4cdeb581964aed0cc21e0ea9", Util.Md5Sum("Phantom é"));
		Assert.Matches("^[A-Za-z]{40}$", Util.buildRandomString(40));
		Assert.Equal("", Util.buildRandomString(0));
		// 11, 12 and 13, and likewise 111 to 113, take "th" even though they end in 1, 2 and 3.
		int[] n = { 0, 1, 2, 3, 4, 10, 11, 12, 13, 19, 21, 22, 23, 101, 111, 112, 113, 1002 };
		Assert.Equal("0th 1st 2nd 3rd 4th 10th 11th 12th 13th 19th 21st 22nd 23rd 101st 111th 112th 113th 1002nd", string.Join(" ", n.Select(Util.getOrdinal)));
	}

	static string SymbolShown(int frame)
	{
		// The tile map is 4 columns by 1 row, so frame i's u starts at i/4 and each frame spans a
		// quarter.
		return "gfxSymbols uv " + Quarters[frame] + " 0 0.25 1 at 0.5 0.5 size 0.2 0.2 alpha 1";
	}

	[Fact]
	public void AnimatingSymbolStepsAtItsFpsAndWraps()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		// As the results below show, it steps through frames 1 to 3 at 10 fps and wraps back to 1.
		game.symbol = new AnimatingSymbol(new PhantomTileMap(game.gfxSymbols, 0.2f, 0.2f, 64f, 64f, 4, 1, 0, 256f, 64f), 1, 3, 1, 10f);
		game.symbolAnimating = true;
		Engine.Frame(0.06f);
		Assert.Equal(new[] { SymbolShown(1) }, Play.Show());
		game.symbol.StartAnimating();
		// 10 fps: a new frame once more than 100 ms have passed
		List<string> shown = new List<string>();
		for (int i = 0; i < 6; i++)
		{
			Engine.Frame(0.06f);
			shown.Add(Play.Show().Single());
		}
		Assert.Equal(new[] { 1, 2, 2, 3, 3, 1 }.Select(SymbolShown), shown);
	}

	[Fact]
	public void AnimatingSymbolDrawsItsStartFrameWhenNotAnimatingAndStopGoesBackToIt()
	{
		Play play;
		FrameworkGame game = Scene(out play);
		game.symbol = new AnimatingSymbol(new PhantomTileMap(game.gfxSymbols, 0.2f, 0.2f, 64f, 64f, 4, 1, 0, 256f, 64f), 1, 3, 1, 10f);
		// Animating has started, but symbolAnimating is still false, so the start frame is drawn.
		// After another 125 ms of frames, frame 3 shows, and StopAnimating returns to frame 1.
		game.symbol.StartAnimating();
		Engine.Frame(0.125f);
		Assert.Equal(new[] { SymbolShown(1) }, Play.Show());
		game.symbolAnimating = true;
		Engine.Frame(0.125f);
		Assert.Equal(new[] { SymbolShown(3) }, Play.Show());
		game.symbol.StopAnimating();
		Engine.Frame(0.125f);
		Assert.Equal(new[] { SymbolShown(1) }, Play.Show());
	}

	[Fact]
	public void ReleasingPAsksForAScreenshotThatPlayPrints()
	{
		// Play.Frames prints a captured screenshot request to Console.Out. Holding P prints
		// nothing, and the frame after its release prints one request line.
		Play play = new Play(typeof(GameTemplate));
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			play.Command("hold P");
			Assert.Equal("", output.ToString());
			play.Command("release P");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Matches(new Regex("^screenshot Screenshots/CAP[0-9]+\\.png\r?\n$"), output.ToString());
	}
}
