/*
 * Runs five games frame by frame through the Play harness and checks what they draw, read back
 * from Play.Show() lines of the form "name uv u v w h at x y size w h alpha a", some ending in a
 * rotation. Probe subclasses expose protected fields, so drawn state can be compared with game
 * state. Mouse position is set with Play.SetMouse or a "mouse x y" command, and "wait ms" and
 * Frames(n) move time on. A game keeps its state from one command to the next, so each test
 * depends on the order of its commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class Games3Tests
{
	// The numbers after "at" in a Show line: centre x y, size w h, alpha.
	static float[] At(string line)
	{
		// Numbers yields nine values with uv first; skipping four leaves centre x, centre y,
		// width, height and alpha, so At(l)[2] is the drawn width.
		return Shown.Numbers(line).Skip(4).ToArray();
	}

	// The lines drawing texture `name` centred near (x, y).
	static List<string> Drawn(string name, float x, float y)
	{
		// The trailing space keeps a name from matching longer names that start with it; the 0.002
		// tolerance lets centres given to four places match.
		return Play.Show().Where(l => l.StartsWith(name + " ") && Math.Abs(At(l)[0] - x) < 0.002f && Math.Abs(At(l)[1] - y) < 0.002f).ToList();
	}

	/// <summary>
	/// Exposes the protected kind and rotation grids, indexed [column, row], so cells can be
	/// matched to their texture and angle.
	/// </summary>
	class ArcadeProbe : ArcadeMode
	{
		public int Kind(int x, int y) { return m_iTileType[x, y]; }
		public float Turn(int x, int y) { return m_iTileRotation[x, y]; }
	}

	// The rotation a Show line gives in degrees, 0 when it gives none.
	static float Rotation(string line)
	{
		int at = line.IndexOf(" rotation ");
		// Ten is the length of " rotation ", and the parse takes the rest of the line, so rotation
		// must be the last field.
		return at < 0 ? 0f : float.Parse(line.Substring(at + 10), CultureInfo.InvariantCulture);
	}

	[Fact]
	public void ArcadeModeScalesInItsGridAndTurnsAClickedTileAQuarter()
	{
		Play play = new Play(typeof(ArcadeProbe));
		ArcadeProbe game = (ArcadeProbe)play.game;
		string[] names = { "GfxTile_Cross", "GfxTileSpeedAnim_Cross", "GfxTile_Straight", "GfxTileSpeedAnim_Straight", "GfxTile_Turn", "GfxTileSpeedAnim_Turn" };
		play.Frames(2);
		// Two frames in, the board is still growing: the centre cell (5, 5) is drawn narrower than
		// 0.02, against its full width of 0.05.
		Assert.True(At(Drawn(names[game.Kind(5, 5)], 0.4f, 0.4917f).Single())[2] < 0.02f);
		play.Command("wait 300");
		List<string> speed = new List<string>();
		for (int x = 0; x < 11; x++)
			for (int y = 0; y < 11; y++)
			{
				// Centres follow x = 0.15 + 0.05 * column and y = 0.0472 + 0.0889 * row; (5, 5)
				// gives 0.4, 0.4917. names is indexed by kind, and Single fails if a cell is drawn
				// twice or not at all.
				string line = Drawn(names[game.Kind(x, y)], 0.15f + 0.05f * x, 0.0472f + 0.0889f * y).Single();
				Assert.Equal(new[] { 0.05f, 0.0889f }, At(line).Skip(2).Take(2));
				Assert.Contains(game.Turn(x, y), new[] { 0f, 90f, 180f, 270f });
				Assert.Equal(game.Turn(x, y), Rotation(line));
				// Odd kinds are the SpeedAnim textures; the 24 characters from " uv " take in the
				// uv numbers that pick the animation frame.
				if (game.Kind(x, y) % 2 == 1)
					speed.Add(line.Substring(line.IndexOf(" uv "), 24));
			}
		// the speed tiles share one animation of 0.5 x 0.3333 frames at 8 fps
		Assert.Single(speed.Distinct());
		// cross tiles are dealt near their chance, 10 in 100
		Assert.InRange(Play.Show().Count(l => l.StartsWith("GfxTile_Cross ")), 1, 29);
		// At 8 fps, 125 ms is one frame, so every speed tile must now show a uv different from the
		// recorded one.
		play.Command("wait 125");
		foreach (string line in Play.Show().Where(l => l.StartsWith("GfxTileSpeedAnim_")))
			Assert.NotEqual(speed[0], line.Substring(line.IndexOf(" uv "), 24));

		// each click turns tile (3, 4) 90 degrees more over 150 ms; a click mid-turn is lost; 360 wraps to 0
		Play.SetMouse(0.3f, 0.4028f);
		Func<float> turn = () => Rotation(Drawn(names[game.Kind(3, 4)], 0.3f, 0.4028f).Single());
		for (int i = 0; i < 4; i++)
		{
			// The modulo makes the fourth click aim at 0 rather than 360.
			float from = turn(), to = (from + 90f) % 360f;
			play.Command("click");
			play.Command("click");
			Assert.Equal(to, game.Turn(3, 4));
			// The drawn angle must lag the target by 10 to 80 degrees; adding 360 keeps the gap
			// positive across the wrap, e.g. drawn 300 against target 0 gives 300.
			Assert.InRange((turn() - to + 360f) % 360f, 280f, 350f);
			play.Command("wait 150");
			Assert.Equal(to, turn());
		}
	}

	[Fact]
	public void MineralMadnessLobbySlidesInItsMenuHighlightsAndQuitsOnExit()
	{
		Play play = new Play(typeof(MineralMadnessLobby));
		// The pointer starts on the exit button, so the click below shows that a click on the
		// start screen only begins the slide.
		play.Command("mouse 0.05 0.91");
		play.Frames(1);
		Assert.Single(Drawn("GfxLobbyStartScreen", 0.5f, 0.5f));
		// All four menu buttons start parked at x 1.3457, off the right edge.
		Assert.Equal(4, Play.Show().Count(l => l.StartsWith("GfxLobbyButtonAtlas uv 0 0 ") && At(l)[0] == 1.3457f));
		// the click on the start screen over the exit button only starts
		play.Command("click");
		play.Command("wait 1100");
		Assert.False(play.quit);
		List<float[]> buttons = Play.Show().Where(l => l.StartsWith("GfxLobbyButtonAtlas uv 0 0 ")).Select(At).ToList();
		// At 1100 ms the first button is part way in while the other three have not moved, and the
		// start screen is part way down.
		Assert.InRange(buttons[0][0], 0.71f, 1.33f);
		Assert.Equal(new[] { 1.3457f, 1.3457f, 1.3457f }, buttons.Skip(1).Select(b => b[0]));
		Assert.InRange(At(Play.Show().Single(l => l.StartsWith("GfxLobbyStartScreen")))[1], 0.51f, 1.49f);
		play.Command("wait 1900");
		// By 3000 ms the start screen is fully off at y 1.5 and the buttons rest at x 0.7, y 0.25,
		// 0.37, 0.49 and 0.61.
		Assert.Single(Drawn("GfxLobbyStartScreen", 0.5f, 1.5f));
		for (int i = 0; i < 4; i++)
		{
			Assert.Single(Drawn("GfxLobbyButtonAtlas", 0.7f, 0.25f + 0.12f * i));
			Assert.Equal(new[] { "STORY", "ARCADE", "PUZZLE", "OPTIONS" }[i], Shown.Text(0.7f, 0.25f + 0.12f * i));
		}
		Assert.Equal("GfxLobbyExitButton uv 0 0 1 1 at 0.05 0.9111 size 0.1 0.1778 alpha 1", Play.Show()[1]);

		play.Command("mouse 0.7 0.37");
		play.Frames(1);
		// With the pointer away, the exit button shrinks to 0.09 x 0.16 and dims to alpha 0.25.
		Assert.Equal("GfxLobbyExitButton uv 0 0 1 1 at 0.05 0.9111 size 0.09 0.16 alpha 0.25", Play.Show()[1]);
		// Only the hovered second button widens, from 0.3457 to 0.3803, about ten percent.
		Assert.Equal(new[] { 0.3457f, 0.3803f, 0.3457f, 0.3457f }, Play.Show().Where(l => l.StartsWith("GfxLobbyButtonAtlas uv 0 0 ")).Select(l => At(l)[2]));
		// The hovered button gets one more line, cut from another atlas region, third from the end
		// of the frame.
		Assert.Equal("GfxLobbyButtonAtlas uv 0 0.2969 0.6914 0.2852 at 0.7 0.37 size 0.3803 0.1115 alpha 1", Play.Show()[Play.Show().Count - 3]);
		// World y grows upward, so descending y lists the labels top to bottom; only the second,
		// ARCADE, turns yellow.
		List<Color> texts = Engine.LiveObjects().Where(o => o.name == "TextObject" && o.active).OrderByDescending(o => o.transform.position.y).Select(o => o.renderer.material.color).ToList();
		Assert.Equal(new[] { "0.75 0.75 0.75", "1 1 0", "0.75 0.75 0.75", "0.75 0.75 0.75" }, texts.Select(c => c.r + " " + c.g + " " + c.b));

		play.Command("mouse 0.05 0.91");
		play.Command("click");
		Assert.True(play.quit);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void AsteroidShooterFiresTwoShotsAtTheReticleAndReloadsOnArrival()
	{
		Play play = new Play(typeof(AsteroidShooter));
		play.Frames(1);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());
		play.Command("mouse 0.9 0.05");
		play.Command("click");
		play.Frames(1);
		// The reticle stays off the edges: pointer 0.9, 0.05 gives 0.8, 0.1, and pointer 0.1, 0.95
		// below gives 0.2, 0.9.
		Assert.Single(Drawn("gfxReticle", 0.8f, 0.1f));
		Assert.Single(Drawn("gfxPlasmaShot", 0.1f, 1f));
		Assert.Single(Drawn("gfxPlasmaShot", 0.9f, 1f));
		play.Command("mouse 0.1 0.95");
		play.Frames(1);
		Assert.Single(Drawn("gfxReticle", 0.2f, 0.9f));

		foreach (float[] target in new[] { new[] { 0.4f, 0.3f }, new[] { 0.6f, 0.2f } })
		{
			play.Command("mouse " + target[0].ToString(CultureInfo.InvariantCulture) + " " + target[1].ToString(CultureInfo.InvariantCulture));
			play.Command("click");
			// pressed again in flight: no new shot
			play.Command("mouse 0.7 0.7");
			play.Command("click");
			play.Frames(18);
			// After 18 frames each shot is expected 22/45, about 0.489, of the way from its corner
			// to the target.
			float p = 22f / 45f;
			foreach (float corner in new[] { 0.1f, 0.9f })
			{
				float[] at = At(Drawn("gfxPlasmaShot", corner + (target[0] - corner) * p, 1f + (target[1] - 1f) * p).Single());
				// Width falls linearly from 0.05 at the corner to 0.0025 at the target; at p =
				// 22/45 that is 0.025 * (2 - 0.929), about 0.0268.
				Assert.Equal(0.025f * (2f - 1.9f * p), at[2], 3);
			}
			play.Frames(23);
			// At 41 frames both shots sit on the target at their smallest width.
			Assert.Equal(2, Drawn("gfxPlasmaShot", target[0], target[1]).Count(l => At(l)[2] == 0.0025f));
			play.Frames(2);
			// Two frames after arrival both shots are back at their corners, ready for the next
			// target.
			Assert.Single(Drawn("gfxPlasmaShot", 0.1f, 1f));
			Assert.Single(Drawn("gfxPlasmaShot", 0.9f, 1f));
		}
	}

	class ClickEmProbe : ClickEm
	{
		/// <summary>
		/// The probe exposes score, live shapes with their kinds and rects, when the next shape is
		/// due, and whether the end screen is up.
		/// </summary>
		public int Score { get { return iPlayerScore; } }
		public int Count { get { return iObjectType.Size(); } }
		public int Kind(int i) { return iObjectType[i]; }
		public PhantomRect Rect(int i) { return rObjectRect[i]; }
		public float NextAdd { get { return fNextAddTime; } }
		public bool End { get { return bShowingEndScreen; } }
	}

	[Fact]
	public void ClickEmAddsShapesScoresPressesAndEndsAtTen()
	{
		Play play = new Play(typeof(ClickEmProbe));
		ClickEmProbe game = (ClickEmProbe)play.game;
		play.Frames(1);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());
		play.Command("click");
		play.Command("wait 480");
		Assert.Equal(0, game.Count);
		// The first shape arrives between 480 and 530 ms after the start click.
		play.Command("wait 50");
		Assert.Equal(1, game.Count);
		play.Frames(1);
		PhantomPoint centre = game.Rect(0).Center();
		// The strip holds four shapes side by side, so kind k is cut from u = 0.25 * k, and each
		// shape is drawn centred on its rect.
		Assert.Single(Drawn("gfxObjects uv " + (0.25f * game.Kind(0)).ToString(CultureInfo.InvariantCulture) + " 0 0.25 1", centre.x, centre.y));
		Play.SetMouse(centre.x, centre.y);
		play.Command("click");
		// A click on the shape's centre scores 5 and removes it at once, before the next frame.
		Assert.Equal(new[] { 5, 0 }, new[] { game.Score, game.Count });
		play.Frames(1);
		Assert.Empty(Drawn("gfxObjects", centre.x, centre.y));

		Play.SetMouse(0.5f, 0.02f);
		int count = 0;
		// count is refreshed in the increment, so the body compares against the previous frame's
		// count and checks the delay only on frames that added a shape.
		for (int i = 0; i < 1000 && !game.End; i++, count = game.Count)
		{
			play.Frames(1);
			if (game.Count > count && !game.End)
				Assert.InRange(game.NextAdd - PhantomUtil.PhantomGetTimeMS(), 250f, 1245f);
		}
		Assert.Equal(10, game.Count);
		play.Frames(1);
		Assert.Single(Drawn("gfxEndScreen", 0.5f, 0.5f));
		Assert.Equal(10, Play.Show().Count(l => l.StartsWith("gfxObjects")));
		// A click just after the end keeps the end screen; after 1500 ms a click goes back to the
		// start screen.
		play.Command("click");
		Assert.Single(Drawn("gfxEndScreen", 0.5f, 0.5f));
		play.Command("wait 1500");
		play.Command("click");
		play.Frames(1);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());
	}

	class CryptoProbe : CryptoPhoto
	{
		public int High { get { return iHighscore; } }
		public int Score { get { return iCurrentScore; } }
		public int Photos { get { return iRemainingPhotos; } }
		public int Location { get { return iCurrentLocation; } }
		public PhantomRect Water { get { return rPossiblePhotoLocation[iCurrentLocation]; } }
		public PhantomSprite Nessie { get { return m_pNessie; } }
	}

	static void Photo(Play play, float x, float y)
	{
		Play.SetMouse(x, y);
		play.Command("click");
	}

	[Fact]
	public void CryptoPhotoScoresAPhotoOfNessieAndKeepsTheHighScore()
	{
		// The high score is stored before the game is built, so 40 must be read back and shown.
		PlayerPrefs.SetInt("Highscore", 40);
		Play play = new Play(typeof(CryptoProbe));
		CryptoProbe game = (CryptoProbe)play.game;
		play.Frames(1);
		Assert.Equal(40, game.High);
		Assert.Equal("40", Shown.Text(0.82f, 0.07f));
		Photo(play, 0.5f, 0.5f);
		Assert.Equal(new[] { 0, 8 }, new[] { game.Location, game.Photos });
		foreach (int location in new[] { 3, 0, 1, 0 })
		{
			// At y 0.8822, x 0.4025 steps to the next of four places and 0.1525 to the previous,
			// wrapping: 0 back to 3, forward to 0 and 1, back to 0. Moving costs no photo and
			// hides Nessie, who is redrawn inside the new water rect.
			Photo(play, location == (game.Location + 1) % 4 ? 0.4025f : 0.1525f, 0.8822f);
			Assert.Equal(new[] { location, 8 }, new[] { game.Location, game.Photos });
			Assert.Equal(0f, game.Nessie.GetFadeLevel());
			play.Frames(1);
			Assert.True(game.Water.Contains(game.Nessie.GetMidPosition()));
		}

		for (int i = 0; i < 660 && game.Nessie.GetFadeLevel() == 0f; i++)
			play.Frames(1);
		PhantomPoint p1 = game.Nessie.GetMidPosition();
		play.Frames(1);
		PhantomSprite nessie = game.Nessie;
		PhantomPoint p2 = nessie.GetMidPosition();
		Assert.True(game.Water.Contains(p2));
		Assert.Single(Play.Show(), l => l.StartsWith("gfxNessieAnim"));
		// Aims two one-frame steps ahead along Nessie's last motion.
		Photo(play, p2.x + 2f * (p2.x - p1.x), p2.y + 2f * (p2.y - p1.y));
		PhantomPoint cursor = PhantomUtil.GetCurrentMouseCoord(), at = nessie.GetMidPosition();
		int[] framePoints = { 100, 200, 300, 400, 500, 1000, 1000, 1000, 1000, 1000, 500, 400, 300, 200, 100, 50 };
		// Score is 25, plus 10000 times how far inside 0.025 in x and 0.044 in y the click lands,
		// plus a bonus by animation frame; offsets 0.005 and 0.004 on frame 6 give 25 + 200 + 400
		// + 1000 = 1625. Each part is truncated to int separately.
		int score = 25 + (int)((0.025 - Math.Abs(cursor.x - at.x)) * 10000) + (int)((0.044 - Math.Abs(cursor.y - at.y)) * 10000) + framePoints[nessie.GetCurrentTile()];
		Assert.Equal(new[] { score, 7 }, new[] { game.Score, game.Photos });
		Assert.Equal(0f, nessie.GetFadeLevel());

		// Seven clicks on empty sky spend the remaining photos without scoring, and the end of the
		// round stores the better score.
		for (int i = 0; i < 7; i++)
			Photo(play, 0.5f, 0.1f);
		Assert.Equal(new[] { score, 0, score, score }, new[] { game.Score, game.Photos, game.High, PlayerPrefs.GetInt("Highscore") });
		play.Frames(1);
		Assert.Equal("gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1", Play.Show()[0]);

		// the next CryptoPhoto reads it back; a worse round keeps it
		play = new Play(typeof(CryptoProbe));
		game = (CryptoProbe)play.game;
		// One click starts the round and eight spend its photos without scoring, so the stored
		// score stays.
		for (int i = 0; i < 9; i++)
			Photo(play, 0.5f, 0.1f);
		Assert.Equal(new[] { 0, 0, score, score }, new[] { game.Score, game.Photos, game.High, PlayerPrefs.GetInt("Highscore") });
	}
}
