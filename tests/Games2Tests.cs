/*
 * Tests the CircleofDeath loading screen and game, Minesweep, MistakeSpotter and PowerUp. Drawn
 * and At parse the draw list into numbers and find a draw by its name and centre, and Click places
 * the mouse directly before clicking. Nested probe classes expose each game's protected state,
 * such as the deck position, the bomb grid, mistakes found and power level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Games2Tests
{
	class CircleProbe : CircleofDeath
	{
		public int Location { get { return m_iCurrentDeckLocation; } }
		/// <summary>
		/// This is the deck entry at the current location, which is the card that should be on
		/// show.
		/// </summary>
		public int Card { get { return m_iAdvancedGameDeck[ m_iCurrentDeckLocation ]; } }
	}

	class MineProbe : Minesweep
	{
		/// <summary>
		/// Out-of-grid cells count as empty, so Neighbours can probe past the edges of the 10 by 10
		/// grid.
		/// </summary>
		public bool Bomb(int c, int r) { return c >= 0 && c < 10 && r >= 0 && r < 10 && bSpotHasBomb[ c, r ]; }
	}

	class SpotProbe : MistakeSpotter
	{
		public int Found { get { return iMistakesFound; } }
	}

	class PowerProbe : PowerUp
	{
		public float Power { get { return fPowerLevel; } }
		public float PlayerX { get { return fPlayerXCoord; } }
		public float LightningX { get { return m_pLightningSprite.GetMidPosition().x; } }
		public bool Won { get { return bShowingWinPopup; } }
	}

	// Each shown object named name: uv x y w h, centre x y, size w h, alpha.
	static List<float[]> Drawn(string name)
	{
		// Matches the first token exactly, so gfxCard does not pick up gfxCardType01. Each array
		// holds uv at 0 to 3, centre at 4 and 5, size at 6 and 7, and alpha at 8.
		return Play.Show().Where(s => s.Split(' ')[0] == name).Select(Shown.Numbers).ToList();
	}

	static float[] At(string name, float x, float y)
	{
		// Returns null when nothing of that name is centred within 0.002 of (x, y), which is what
		// the Assert.Null checks rely on.
		return Drawn(name).FirstOrDefault(v => Math.Abs(v[4] - x) < 0.002f && Math.Abs(v[5] - y) < 0.002f);
	}

	static void Click(Play play, float x, float y)
	{
		Play.SetMouse(x, y);
		play.Command("click");
	}

	[Fact]
	public void CircleofDeathLoadingStartsLevelOneOnAClickAfterEightSeconds()
	{
		// The second type is the game the loading screen hands over to. The logo's width (index 6)
		// grows towards 0.4, and the warning appears between 3900 ms and 4300 ms.
		Play play = new Play(typeof(CircleofDeathLoading), typeof(CircleofDeath));
		play.Command("wait 500");
		Assert.InRange(At("gfxLogo", 0.5f, 0.5f)[6], 0.01f, 0.39f);
		play.Command("wait 3400");
		Assert.Null(At("gfxWarning", 0.5f, 0.5f));
		play.Command("wait 400");
		Assert.Equal(1f, At("gfxWarning", 0.5f, 0.5f)[8]);
		Assert.Equal(0.4f, At("gfxLogo", 0.5f, 0.5f)[6]);
		// An early click keeps the loading screen. Once "click to start" is fully shown, a click
		// switches to CircleofDeath.
		play.Command("click");
		Assert.IsType<CircleofDeathLoading>(play.game);

		play.Command("wait 5000");
		Assert.Equal(1f, At("gfxClickToStart", 0.5f, 0.95f)[8]);
		play.Command("click");
		Assert.IsType<CircleofDeath>(play.game);
		play.Frames(2);
		Assert.NotNull(At("gfxCardSetupBar", 0.5f, 0.8f));
	}

	[Fact]
	public void CircleofDeathLoadingBlinksOnWithNoLevelOne()
	{
		Play play = new Play(typeof(CircleofDeathLoading));
		List<float> alphas = new List<float>();
		// Samples the load message's alpha every 250 ms for ten seconds, counting a missing draw
		// as 0. The later samples must still dip to 0.5 or lower, showing it keeps blinking.
		for (int i = 0; i < 40; i++)
		{
			play.Command("wait 250");
			float[] message = At("gfxLoadMessage", 0.5f, 0.95f);
			alphas.Add(message == null ? 0f : message[8]);
		}
		Assert.Equal(1f, alphas.Max());
		Assert.InRange(alphas.Skip(24).Min(), 0f, 0.5f);
		play.Command("click");
		play.Frames(1);
		Assert.IsType<CircleofDeathLoading>(play.game);
		Assert.Null(At("gfxClickToStart", 0.5f, 0.95f));
	}

	[Fact]
	public void CircleofDeathDealsTheDeckItWasSetUpWith()
	{
		Play play = new Play(typeof(CircleProbe));
		CircleProbe game = (CircleProbe)play.game;
		play.Frames(1);
		// These setup clicks leave gfxCardType02 on show, with 3 and 1 in the two setup rows. The
		// deal below then counts down from 3.
		Click(play, 0.45f, 0.75f);
		Click(play, 0.45f, 0.75f);
		Click(play, 0.45f, 0.85f);
		Click(play, 0.45f, 0.75f);
		play.Frames(1);
		Assert.NotNull(At("gfxCardType02", 0.5f, 0.5f));
		Assert.Equal("3", Shown.Text(0.672f, 0.85f));
		Assert.Equal("1", Shown.Text(0.672f, 0.77f));

		// The number at (0.8171, 0.1) counts the cards left: 3, 2, 1. Two clicks on the card
		// advance the deck by one, and the 1300 ms wait lets the next card settle.
		Click(play, 0.5f, 0.95f);
		for (int dealt = 0; dealt < 3; dealt++)
		{
			Assert.Equal(dealt, game.Location);
			play.Frames(1);
			Assert.NotNull(At("gfxCardType" + (game.Card + 1).ToString("00"), 0.5f, 0.5f));
			Assert.Equal((3 - dealt).ToString(), Shown.Text(0.8171f, 0.1f));
			if (dealt == 2)
				break;
			Click(play, 0.5f, 0.5f);
			Click(play, 0.5f, 0.5f);
			Assert.Equal(dealt + 1, game.Location);
			play.Command("wait 1300");
		}
		// The first click there shows a blank card and the second hides it again, without moving
		// the deck.
		Click(play, 0.85f, 0.95f);
		play.Frames(1);
		Assert.NotNull(At("gfxBlankCard", 0.5f, 0.45f));
		Click(play, 0.85f, 0.95f);
		play.Frames(1);
		Assert.Null(At("gfxBlankCard", 0.5f, 0.45f));
		Assert.Equal(2, game.Location);

		// Clicking the last card returns to setup, with the setup value 3 kept.
		Click(play, 0.5f, 0.5f);
		play.Frames(2);
		Assert.NotNull(At("gfxCardSetupBar", 0.5f, 0.8f));
		Assert.Equal("3", Shown.Text(0.672f, 0.85f));
	}

	[Fact]
	public void CircleofDeathSetupKeepsInBoundsAndReshuffleAndEndGameWork()
	{
		Play play = new Play(typeof(CircleProbe));
		CircleProbe game = (CircleProbe)play.game;
		play.Frames(1);
		Click(play, 0.3f, 0.75f);
		Click(play, 0.3f, 0.85f);
		Click(play, 0.5f, 0.95f);
		play.Frames(1);
		// Lowering a row stops at 0.
		Assert.Equal("0", Shown.Text(0.672f, 0.77f));
		Assert.NotNull(At("gfxCardType01", 0.5f, 0.5f));
		Assert.NotNull(At("gfxCardSetupBar", 0.5f, 0.8f));

		// Twenty rises on one row and two on the other leave gfxCardType20 as the shown type.
		for (int i = 0; i < 20; i++)
			Click(play, 0.45f, 0.85f);
		Click(play, 0.45f, 0.75f);
		Click(play, 0.45f, 0.75f);
		play.Frames(1);
		Assert.NotNull(At("gfxCardType20", 0.5f, 0.5f));

		Click(play, 0.5f, 0.95f);
		Click(play, 0.5f, 0.5f);
		play.Command("wait 1300");
		Assert.NotNull(At("gfx_ShuffleDeck", 0.82f, 0.45f));
		// Reshuffling puts the deck back at 0, hides the button and resets the count to the deck
		// size of 2.
		Click(play, 0.82f, 0.45f);
		play.Frames(1);
		Assert.Equal(0, game.Location);
		Assert.Null(At("gfx_ShuffleDeck", 0.82f, 0.45f));
		Assert.Equal("2", Shown.Text(0.8171f, 0.1f));

		Click(play, 0.82f, 0.55f);
		play.Frames(2);
		Assert.NotNull(At("gfxCardType01", 0.5f, 0.5f));
		Assert.Equal("2", Shown.Text(0.672f, 0.85f));
	}

	static int Neighbours(MineProbe game, int c, int r)
	{
		// Counts bombs in the eight surrounding cells. For example, corner (0, 0) probes eight
		// cells, but only three are inside the grid.
		int count = 0;
		for (int dc = -1; dc <= 1; dc++)
			for (int dr = -1; dr <= 1; dr++)
				if ((dc != 0 || dr != 0) && game.Bomb(c + dc, r + dr))
					count++;
		return count;
	}

	/// <summary>
	/// These are tile centres: column 0 is at x = 0.225, and row 0 is at y = 0.025 + 0.0444444 ≈
	/// 0.0694.
	/// </summary>
	static float TileX(int c) { return 0.225f + 0.06f * c; }
	static float TileY(int r) { return 0.025f + 0.095f * r + 0.0444444f; }

	static float[] Popup()
	{
		// Returns the end popup whose alpha is above 0, or null. SingleOrDefault throws if two are
		// visible.
		return Drawn("gfxEndGamePopups").SingleOrDefault(v => v[8] > 0f);
	}

	[Fact]
	public void MinesweepIsWonByDiggingEverySafeTile()
	{
		Play play = new Play(typeof(MineProbe));
		MineProbe game = (MineProbe)play.game;
		play.Frames(1);
		Assert.NotNull(At("gfxStartScreen", 0.5f, 0.5f));
		play.Command("click");
		play.Command("wait 300");
		// The first difficulty places 5 bombs, leaving 95 safe tiles. Index i is column i % 10 and
		// row i / 10.
		Click(play, 0.44f, 0.49f);
		List<int> safe = Enumerable.Range(0, 100).Where(i => !game.Bomb(i % 10, i / 10)).ToList();
		Assert.Equal(95, safe.Count);

		Click(play, TileX(safe[0] % 10), TileY(safe[0] / 10));
		foreach (int i in safe)
		{
			Assert.Null(Popup());
			Click(play, TileX(i % 10), TileY(i / 10));
		}
		play.Command("wait 1600");
		foreach (int i in safe)
			Assert.Equal(Neighbours(game, i % 10, i / 10).ToString(), Shown.Text(TileX(i % 10), TileY(i / 10)));
		// Each dug tile shows its neighbour count. The win popup uses uv (0, 0.5), while a loss
		// uses (0, 0).
		Assert.Equal(new[] { 0f, 0.5f }, Popup().Take(2));
		Assert.Equal(1f, Popup()[8]);

		play.Command("click");
		play.Frames(1);
		Assert.NotNull(At("gfxStartScreen", 0.5f, 0.5f));
	}

	[Fact]
	public void MinesweepDifficultiesSetTheBombsAndABombLoses()
	{
		Play play = new Play(typeof(MineProbe));
		MineProbe game = (MineProbe)play.game;
		int[] bombs = { 5, 15, 25, 40 };
		for (int difficulty = 0; difficulty < 4; difficulty++)
		{
			play.Command("click");
			play.Command("wait 300");
			// The difficulty buttons form a 2 by 2 grid, 0.12 apart in x and 0.1 in y. For
			// example, difficulty 3 is at (0.56, 0.59).
			Click(play, 0.44f + 0.12f * (difficulty % 2), 0.49f + 0.1f * (difficulty / 2));
			Assert.Equal(bombs[difficulty], Enumerable.Range(0, 100).Count(i => game.Bomb(i % 10, i / 10)));
			int bomb = Enumerable.Range(0, 100).First(i => game.Bomb(i % 10, i / 10));
			Click(play, TileX(bomb % 10), TileY(bomb / 10));
			play.Command("wait 1600");
			// After the loss, every bomb is revealed as an atlas tile with uv (0, 0).
			Assert.Equal(bombs[difficulty], Drawn("gfxGameGridAtlas").Count(v => v[0] == 0f && v[1] == 0f));
			Assert.Equal(new[] { 0f, 0f }, Popup().Take(2));
			Assert.Equal(1f, Popup()[8]);
			play.Command("click");
			play.Frames(1);
			Assert.NotNull(At("gfxStartScreen", 0.5f, 0.5f));
		}
	}

	[Fact]
	public void MistakeSpotterGoesThroughFiveLevelsToTheWinningPopup()
	{
		Play play = new Play(typeof(SpotProbe));
		SpotProbe game = (SpotProbe)play.game;
		// Every level uses the same five spot positions.
		float[] spotX = { 0.73f, 0.67f, 0.83f, 0.56f, 0.73f }, spotY = { 0.63f, 0.43f, 0.39f, 0.24f, 0.15f };
		for (int level = 0; level < 5; level++)
		{
			play.Frames(1);
			Assert.NotNull(At("gfxLevel" + level + "Image", 0.5f, 0.4f));
			Assert.Equal((level + 1).ToString(), Shown.Text(0.32f, 0.95f));
			Assert.Empty(Drawn("gfxMistakeSelect"));
			// This click is off every spot, so the count of mistakes found does not change.
			Click(play, 0.3f, 0.5f);
			for (int i = 0; i < 5; i++)
			{
				Click(play, spotX[i], spotY[i]);
				// Clicking the same spot twice counts once.
				Click(play, spotX[i], spotY[i]);
				Assert.Equal(i + 1, game.Found);
				play.Frames(1);
				Assert.NotNull(At("gfxMistakeSelect", spotX[i], spotY[i]));
			}
			if (level == 4)
				break;
			// 500 ms after the last spot the old image is still up. By 1100 ms the next level is
			// shown.
			play.Command("wait 500");
			Assert.NotNull(At("gfxLevel" + level + "Image", 0.5f, 0.4f));
			play.Command("wait 600");
		}
		Assert.NotNull(At("gfxWinPopup", 0.5f, 0.5f));
	}

	[Fact]
	public void PowerUpIsWonByStandingUnderTheLightning()
	{
		Play play = new Play(typeof(PowerProbe));
		PowerProbe game = (PowerProbe)play.game;
		play.Frames(1);
		Assert.NotNull(At("gfxStartScreen", 0.5f, 0.5f));
		play.Command("click");
		play.Command("hold LeftArrow");
		play.Command("wait 2000");
		play.Command("release LeftArrow");
		// Holding a key for 2 s or 4 s runs the player to the left or right edge, near x 0.19 or
		// 0.81.
		Assert.InRange(Drawn("gfxPlayer").Single()[4], 0.19f, 0.2f);
		play.Command("hold RightArrow");
		play.Command("wait 4000");
		play.Command("release RightArrow");
		Assert.InRange(Drawn("gfxPlayer").Single()[4], 0.8f, 0.81f);

		HashSet<float> places = new HashSet<float>();
		for (int frame = 0; frame < 30000 && !game.Won; frame++)
		{
			float x = game.PlayerX, power = game.Power;
			// Steers the player towards the lightning, with a 0.01 dead zone so it does not
			// jitter.
			Input.SetKey(KeyCode.LeftArrow, game.LightningX < x - 0.01f);
			Input.SetKey(KeyCode.RightArrow, game.LightningX > x + 0.01f);
			play.Frames(1);
			float away = Math.Abs(game.LightningX - x);
			places.Add(game.LightningX);
			// Within 0.05 of the lightning, power rises by 0.1 per frame; otherwise it falls by
			// 0.0075 but not below 0. For example, power 0.5 at distance 0.02 becomes 0.6. Frames
			// at distance 0.05 ± 0.001, and the winning frame, are skipped.
			if (!game.Won && Math.Abs(away - 0.05f) > 0.001f)
				Assert.Equal(away < 0.05f ? power + 0.1f : Math.Max(0f, power - 0.0075f), game.Power, 3);
		}
		Input.SetKey(KeyCode.LeftArrow, false);
		Input.SetKey(KeyCode.RightArrow, false);
		Assert.True(game.Won);
		// At least ten distinct lightning positions show that the lightning moves during the game.
		Assert.InRange(places.Count, 10, 30000);
		play.Frames(1);
		Assert.NotNull(At("gfxWinPopup", 0.5f, 0.5f));
		// On the win screen the power bar's width is 0.37.
		Assert.Equal(0.37f, At("gfxPowerBar", 0.5f, 0.9595f)[6], 3);
		play.Command("click");
		play.Frames(1);
		Assert.NotNull(At("gfxStartScreen", 0.5f, 0.5f));
	}
}
