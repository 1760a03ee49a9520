/*
 * Drives the Rock Paper Scissors, whack, cup shuffle, Lumberjack and Adventure games through the
 * Play harness, which takes commands such as mouse, click, wait and press and can also step single
 * frames. Each probe subclass exposes a game's protected fields, so a test can read its state or
 * overwrite it (the computer's move, a raised tile). Each test builds a Play for one probe type,
 * casts play.game back to that probe, and interleaves commands with assertions on the draw list
 * from Play.Show and the texts from Shown. Each draw string reads "texture uv u v w h at x y size
 * w h alpha a".
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The setter lets a test replace the computer's move after the player has clicked. The value is
/// 1-based: the tests read 1, 2 and 3 as rock, paper and scissors.
/// </summary>
class RpsProbe : RockPaperScissors
{
	public int Computer { get { return iComputerMove; } set { iComputerMove = value; } }
}

/// <summary>
/// Holes are addressed by a {row, column} array, so one value returned by Raised can index the
/// object sprite and the up and down positions.
/// </summary>
class WhackProbe : WhackGame
{
	public int Score { get { return iPlayerScore; } }
	public bool Ended { get { return bShowingEndScreen; } }
	public PhantomSprite Object(int[] hole) { return m_pWhackObjectSprite[hole[0], hole[1]]; }
	public PhantomPoint Up(int[] hole) { return pUpPosition[hole[0], hole[1]]; }
	public PhantomPoint Down(int[] hole) { return pDownPosition[hole[0], hole[1]]; }

	// A hole {row, column} whose object is up, or null.
	public int[] Raised()
	{
		// Scans the 3 by 4 grid in row-major order and returns the first hole whose sprite's
		// centre y exactly equals its up position. An object still moving does not count.
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 4; j++)
				if (m_pWhackObjectSprite[i, j].GetMidPosition().y == pUpPosition[i, j].y)
					return new[] { i, j };
		return null;
	}
}

/// <summary>
/// The tests treat cup 1 as the cup holding the ball: clicking its centre wins, and the ball is
/// drawn there afterwards.
/// </summary>
class CupProbe : CupShuffle
{
	public PhantomSprite[] Cups { get { return m_pCupSprite; } }
}

class LumberProbe : Lumberjack
{
	public int Trees1 { get { return iPlayer1TreeCount; } }
	public int Trees2 { get { return iPlayer2TreeCount; } }
	public int Health2 { get { return iPlayer2TreeHealth; } }
	public PhantomSprite Tree1 { get { return m_pTreeSprite[0]; } }
}

public class Games1Tests
{
	/// <summary>
	/// Score per tile index. Tiles 0 to 3 are good objects worth +1, +5, +10 and +25, and tiles 4
	/// to 7 are the matching bad ones with negative values, so the hit test uses tile &lt; 4 to
	/// choose the texture.
	/// </summary>
	static readonly int[] TileValue = { 1, 5, 10, 25, -1, -5, -10, -25 };

	static string Mouse(PhantomPoint p)
	{
		// Invariant culture keeps the decimal point a '.', which the mouse command needs in every
		// locale.
		return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y);
	}

	static string At(PhantomPoint p)
	{
		// The spaces on both sides match whole fields of a draw string, so x = 0.5 cannot match
		// 0.55. The format drops trailing zeros the same way the draw strings do.
		return string.Format(CultureInfo.InvariantCulture, " at {0:0.####} {1:0.####} ", p.x, p.y);
	}

	// The centre y of the first thing shown with this texture.
	static float Y(string texture)
	{
		// Shown.Numbers gives u, v, w and h at 0 to 3 and the centre x and y at 4 and 5. First
		// throws if nothing with this texture is on screen.
		return Shown.Numbers(Play.Show().First(s => s.StartsWith(texture + " ")))[5];
	}

	static int[] WaitForRaised(Play play, WhackProbe game)
	{
		// Steps at most 600 frames, so a game that never raises an object fails the assertion
		// below rather than hanging the test.
		for (int f = 0; f < 600 && game.Raised() == null; f++)
			play.Frames(1);
		Assert.NotNull(game.Raised());
		return game.Raised();
	}

	[Fact]
	public void RockPaperScissorsPlaysARoundToItsResult()
	{
		Play play = new Play(typeof(RpsProbe));
		RpsProbe game = (RpsProbe)play.game;
		// With the mouse on the middle button, that button is drawn from the u = 0.25 column of
		// the atlas.
		play.Command("mouse 0.5 0.5");
		play.Frames(1);
		List<string> shown = Play.Show();
		Assert.Contains("gfxChoseMoveButtons uv 0.25 0.5 0.25 0.5 at 0.5 0.5 size 0.1 0.1778 alpha 1", shown);
		Assert.DoesNotContain("gfxChoseMoveButtons uv 0 0.5 0.25 0.5 at 0.5 0.3 size 0.1 0.1778 alpha 1", shown);

		// Clicking the middle button picks Paper, as the later gfxPlayerPaper draw shows. At 500
		// ms both fists are partway through their animation, below y = 0.25.
		play.Command("click");
		play.Command("wait 500");
		Assert.True(Y("gfxPlayerFist") < 0.25f && Y("gfxComputerFist") < 0.25f);
		// At 3900 ms the fists are back at y = 0.5 and neither the result nor the move buttons are
		// drawn yet. The reveal comes by 4100 ms.
		play.Command("wait 3400");
		shown = Play.Show();
		Assert.Contains("gfxPlayerFist uv 0 0 1 1 at 0.36 0.5 size 0.48 0.4267 alpha 1", shown);
		Assert.DoesNotContain(shown, s => s.StartsWith("gfxResults") || s.StartsWith("gfxChoseMoveButtons"));

		play.Command("wait 200");
		string[] signs = { "Rock", "Paper", "Scissors" };
		string[] results = { "0", "0.25", "0.5" };
		// The player always plays Paper here. A computer rock (1) means the player wins (0),
		// scissors (3) means the computer wins (1), and paper is a draw (2).
		int winner = game.Computer == 1 ? 0 : game.Computer == 3 ? 1 : 2;
		shown = Play.Show();
		Assert.Equal(4, shown.Count);
		Assert.Contains("gfxPlayerPaper uv 0 0 1 1 at 0.36 0.5 size 0.48 0.4267 alpha 1", shown);
		Assert.Contains("gfxComputer" + signs[game.Computer - 1] + " uv 0 0 1 1 at 0.64 0.5 size 0.48 0.4267 alpha 1", shown);
		// The result banner is the fourth and last draw, with its v offset picked by winner.
		Assert.Equal("gfxResults uv 0 " + results[winner] + " 1 0.25 at 0.5 0.6 size 0.4 0.1778 alpha 1", shown[3]);

		// A click after the result puts the fists back and draws the four move buttons again.
		play.Command("click");
		play.Frames(1);
		shown = Play.Show();
		Assert.Contains("gfxComputerFist uv 0 0 1 1 at 0.64 0.5 size 0.48 0.4267 alpha 1", shown);
		Assert.Equal(4, shown.Count(s => s.StartsWith("gfxChoseMoveButtons")));
	}

	[Fact]
	public void RockPaperScissorsResultFollowsTheRulesForAllNinePairs()
	{
		Play play = new Play(typeof(RpsProbe));
		RpsProbe game = (RpsProbe)play.game;
		string[] buttons = { "0.3", "0.5", "0.7" };
		string[] results = { "0", "0.25", "0.5" };   // player wins, computer wins, draw
		// Rows are the player's move and columns the computer's. 0 means the player wins, 1 the
		// computer wins and 2 a draw; for example player rock against computer scissors is
		// winner[0, 2] = 0.
		int[,] winner = { { 2, 1, 0 }, { 0, 2, 1 }, { 1, 0, 2 } };   // [player, computer]: rock, paper, scissors
		for (int p = 0; p < 3; p++)
			for (int c = 0; c < 3; c++)
			{
				// Buttons at y 0.3, 0.5 and 0.7 are rock, paper and scissors.
				play.Command("mouse 0.5 " + buttons[p]);
				play.Command("click");
				// Forced after the click but before the 4100 ms reveal, so the result reflects the
				// pair under test rather than the game's own pick.
				game.Computer = c + 1;
				play.Command("wait 4100");
				Assert.Contains("gfxResults uv 0 " + results[winner[p, c]] + " 1 0.25 at 0.5 0.6 size 0.4 0.1778 alpha 1", Play.Show());
				// Returns to move selection for the next pair.
				play.Command("click");
			}
	}

	[Fact]
	public void WhackGameScoresAHitAndEndsWithItsScore()
	{
		Play play = new Play(typeof(WhackProbe));
		WhackProbe game = (WhackProbe)play.game;
		play.Frames(1);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());
		play.Command("click");
		play.Frames(1);
		// The two texts are the score and a 60-second timer that falls by one per second.
		Assert.Equal(new[] { "SCORE: 0", "TIMER: 60" }, Shown.Texts());
		play.Command("wait 1000");
		Assert.Equal("TIMER: 59", Shown.Texts()[1]);

		int[] hole = WaitForRaised(play, game);
		// The tile is read once the object is fully up, so the draw at the up position can be
		// checked against good or bad objects.
		int tile = game.Object(hole).GetCurrentTile();
		Assert.Contains(Play.Show(), s => s.StartsWith(tile < 4 ? "gfxGoodObjects" : "gfxBadObjects") && s.Contains(At(game.Up(hole))));
		play.Command(Mouse(game.Up(hole)));
		play.Command("click");
		// A hit adds that tile's value, drops the sprite straight to its down position and plays
		// the whack animation where the object stood.
		Assert.Equal(TileValue[tile], game.Score);
		Assert.Equal("SCORE: " + TileValue[tile], Shown.Texts()[0]);
		Assert.Equal(game.Down(hole).y, game.Object(hole).GetMidPosition().y);
		Assert.Contains(Play.Show(), s => s.StartsWith("gfxWhackAnim") && s.Contains(At(game.Up(hole))));

		// 63 seconds outlasts the 60-second timer. The end popup then shows the final score as a
		// third text, and a click returns to the start screen.
		play.Command("wait 63000");
		Assert.Contains("gfxEndPopup uv 0 0 1 1 at 0.5 0.5 size 0.4 0.3556 alpha 1", Play.Show());
		Assert.Equal(new[] { "SCORE: " + TileValue[tile], "TIMER: 0", TileValue[tile].ToString() }, Shown.Texts());
		play.Command("click");
		play.Frames(1);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());
	}

	[Fact]
	public void WhackTilesScoreTheirValuesOnlyWhenUpAndTheEndPopupHoldsForASecond()
	{
		Play play = new Play(typeof(WhackProbe));
		WhackProbe game = (WhackProbe)play.game;
		play.Command("click");
		play.Command("mouse 0.2 0.725");
		// This click, made just after the game starts, scores nothing.
		play.Command("click");
		Assert.Equal(0, game.Score);

		for (int tile = 0; tile < 8; tile++)
		{
			int[] hole = WaitForRaised(play, game);
			play.Command(Mouse(game.Up(hole)));
			// The tile is overwritten before the click, so each of the eight values is scored
			// once. For example, tile 5 takes the score down by 5.
			game.Object(hole).SetCurrentTile(tile);
			int score = game.Score;
			play.Command("click");
			Assert.Equal(score + TileValue[tile], game.Score);
		}

		// Runs frames until the end screen is up, for at most 4000 frames.
		for (int f = 0; f < 4000 && !game.Ended; f++)
			play.Frames(1);
		// A click straight after the end leaves the popup showing. Only after another second does
		// a click return to the start screen.
		play.Command("click");
		Assert.Contains("gfxEndPopup uv 0 0 1 1 at 0.5 0.5 size 0.4 0.3556 alpha 1", Play.Show());
		play.Command("wait 1000");
		play.Command("click");
		play.Frames(1);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());
	}

	[Fact]
	public void CupShuffleFindsTheBallUnderTheChosenCup()
	{
		Play play = new Play(typeof(CupProbe));
		CupProbe game = (CupProbe)play.game;
		play.Frames(1);
		// Before the first click the ball sits in view at (0.5, 0.8).
		Assert.Equal(new[] { "Click to Shuffle!" }, Shown.Texts());
		Assert.Contains("gfxBall uv 0 0 1 1 at 0.5 0.8 size 0.1 0.1778 alpha 1", Play.Show());

		play.Command("click");
		play.Command("wait 1000");
		Assert.Equal(new[] { "Shuffling..." }, Shown.Texts());
		Assert.DoesNotContain(Play.Show(), s => s.StartsWith("gfxBall"));
		// 1000 ms plus 4700 ms ends the shuffle, and the game asks for a cup.
		play.Command("wait 4700");
		Assert.Equal(new[] { "Click the correct cup!" }, Shown.Texts());

		PhantomPoint ball = game.Cups[1].GetMidPosition();
		play.Command(Mouse(ball));
		play.Command("click");
		Assert.Equal(new[] { "You win!" }, Shown.Texts());
		play.Command("wait 800");
		// 800 ms after a win, a cup is drawn lifted to y = 0.55 above the ball's x, and the ball
		// is drawn where the cup's centre was. After another 800 ms the game offers a retry.
		Assert.Contains(Play.Show(), s => s.StartsWith("gfxCup") && s.Contains(At(new PhantomPoint(ball.x, 0.55f))));
		Assert.Contains("gfxBall uv 0 0 1 1" + At(ball) + "size 0.1 0.1778 alpha 1", Play.Show());
		play.Command("wait 800");
		Assert.Equal(new[] { "Click to try again!" }, Shown.Texts());
	}

	[Fact]
	public void CupShuffleLosesOnAnEmptyCupAndWaitsBeforeARetry()
	{
		Play play = new Play(typeof(CupProbe));
		CupProbe game = (CupProbe)play.game;
		play.Command("click");
		// A click at (0.5, 0.2), away from the cups, leaves the prompt unchanged.
		play.Command("wait 5700");
		play.Command("mouse 0.5 0.2");
		play.Command("click");
		Assert.Equal(new[] { "Click the correct cup!" }, Shown.Texts());

		play.Command(Mouse(game.Cups[2].GetMidPosition()));
		play.Command("click");
		Assert.Equal(new[] { "You lose!" }, Shown.Texts());
		// A click right after losing is ignored. After a 1500 ms wait, a click starts a new
		// shuffle.
		play.Command("click");
		Assert.Equal(new[] { "You lose!" }, Shown.Texts());

		play.Command("wait 1500");
		play.Command("click");
		Assert.Equal(new[] { "Shuffling..." }, Shown.Texts());
		play.Command("wait 5700");
		play.Command(Mouse(game.Cups[1].GetMidPosition()));
		play.Command("click");
		Assert.Equal(new[] { "You win!" }, Shown.Texts());
	}

	[Fact]
	public void LumberjackFellsATreeInTwentyFiveChopsAndShowsTheWinner()
	{
		Play play = new Play(typeof(LumberProbe));
		LumberProbe game = (LumberProbe)play.game;
		play.Frames(1);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());
		play.Command("click");
		play.Frames(1);
		// The first text counts down from 30, and the other two follow player 1's and player 2's
		// tree counts.
		Assert.Equal(new[] { "30", "0", "0" }, Shown.Texts());

		// Alternating D and A chops once per press. The count stays 0 through 24 chops, and the
		// 25th fells the tree.
		for (int chop = 0; chop < 25; chop++)
		{
			Assert.Equal(0, game.Trees1);
			play.Command(chop % 2 == 0 ? "press D" : "press A");
		}
		Assert.Equal(1, game.Trees1);
		// 600 ms after the fall the tree is off screen at y = 1.25. By 900 ms a tree stands at y =
		// 0.394 again.
		play.Command("wait 600");
		Assert.Equal(1.25f, game.Tree1.GetMidPosition().y);
		play.Command("wait 300");
		Assert.Equal(0.394f, game.Tree1.GetMidPosition().y);
		Assert.Equal(new[] { "29", "1", "0" }, Shown.Texts());

		// Waiting 31 seconds ends the round. A result v offset of 0 shows player 1 winning, 0.25
		// player 2 and 0.5 a tie.
		play.Command("wait 31000");
		Assert.Contains("gfxResultScreens uv 0 0 1 0.25 at 0.5 0.45 size 0.4 0.3556 alpha 1", Play.Show());
		play.Command("click");
		play.Frames(1);
		Assert.Equal(new[] { "gfxStartScreen uv 0 0 1 1 at 0.5 0.5 size 0.8 1.0667 alpha 1" }, Play.Show());
	}

	[Fact]
	public void LumberjackChopsOnlyOnAChangeOfSideWhileTheTreeStandsAndCallsPlayer2AndTies()
	{
		Play play = new Play(typeof(LumberProbe));
		LumberProbe game = (LumberProbe)play.game;
		play.Command("click");
		// An opening LeftArrow is not a change of side, so it leaves player 2's tree health at 25.
		play.Command("press LeftArrow");
		Assert.Equal(25, game.Health2);
		for (int chop = 0; chop < 25; chop++)
			play.Command(chop % 2 == 0 ? "press RightArrow" : "press LeftArrow");
		// A press while the felled tree is down does not chop, so the next tree's health stays 25.
		play.Command("press LeftArrow");
		Assert.Equal(1, game.Trees2);
		Assert.Equal(25, game.Health2);
		Assert.Equal(0, game.Trees1);

		play.Command("wait 31000");
		Assert.Contains("gfxResultScreens uv 0 0.25 1 0.25 at 0.5 0.45 size 0.4 0.3556 alpha 1", Play.Show());
		// The first click leaves the result screen and the second starts a round with no chops,
		// which ends in a tie.
		play.Command("click");
		play.Command("click");
		play.Command("wait 31000");
		Assert.Contains("gfxResultScreens uv 0 0.5 1 0.25 at 0.5 0.45 size 0.4 0.3556 alpha 1", Play.Show());
	}

	[Fact]
	public void AdventureMenuSlidesUpAndThenEnablesItsButtons()
	{
		Play play = new Play(typeof(Adventure));
		// At 400 ms the menu is still low at y = 1.18, and all nine buttons use the u = 0.125
		// frame. None uses the u = 0 frame yet.
		play.Command("wait 400");
		List<string> shown = Play.Show();
		Assert.Equal("MenuAtlas uv 0 0 1 0.5 at 0.5 1.18 size 0.8 0.3556 alpha 1", shown[0]);
		Assert.Equal(9, shown.Count(s => s.StartsWith("MenuAtlas uv 0.125 0.5 0.125 0.25 ")));
		Assert.DoesNotContain(shown, s => s.StartsWith("MenuAtlas uv 0 0.5 0.125 0.25 "));

		play.Command("wait 600");
		Assert.InRange(Y("MenuAtlas uv 0 0 1 0.5"), 0.83f, 1.17f);
		Assert.Equal(9, Play.Show().Count(s => s.StartsWith("MenuAtlas uv 0.125 0.5 0.125 0.25 ")));

		play.Command("wait 600");
		shown = Play.Show();
		Assert.Equal("MenuAtlas uv 0 0 1 0.5 at 0.5 0.8222 size 0.8 0.3556 alpha 1", shown[0]);
		// Splitting the draw string puts "at" at token 6 and the centre at 7 and 8, so
		// Skip(6).Take(3) gives "at x y".
		Assert.Equal(new[] { "at 0.201 0.9422", "at 0.268 0.7022", "at 0.268 0.8222", "at 0.268 0.9422" },
			shown.Where(s => s.StartsWith("MenuAtlas uv 0.125 0.5 0.125 0.25 ")).Select(s => string.Join(" ", s.Split(' ').Skip(6).Take(3))));
		Assert.Equal(new[] { "MenuAtlas uv 0 0.5 0.125 0.25 at 0.134 0.7022 size 0.1 0.1778 alpha 1" },
			shown.Where(s => s.StartsWith("MenuAtlas uv 0 0.5 0.125 0.25 ")));
	}
}
