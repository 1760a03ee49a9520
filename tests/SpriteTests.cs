/*
 * Tests PhantomSprite actions on a bare RulesStage game whose UpdateGame runs a callback set by
 * the test, so each frame updates and draws only the sprites handed to Run. Actions are queued
 * with absolute start times taken from PhantomGetTimeMS. "wait" commands then move time on, and
 * the drawn lines or meshes are checked against interpolated values. Sprites drawn in array order
 * come out back to front.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A bare game whose frame runs what a test hands it, as a game's UpdateGame runs its sprites.
public class RulesStage : Base2DGame
{
	public Texture2D gfxA, gfxB, gfxC;
	public Action onFrame;

	public override void UpdateGame()
	{
		if (onFrame != null) onFrame();
	}

	public static RulesStage Start(out Play play)
	{
		play = new Play(typeof(RulesStage));
		play.Frames(1);
		return (RulesStage)play.game;
	}

	// The "x y" centres of what is on screen, back to front.
	public static string[] At()
	{
		// Takes the text between " at " and " size": the centre as printed.
		return Play.Show().Select(l => l.Substring(l.IndexOf(" at ") + 4, l.IndexOf(" size") - l.IndexOf(" at ") - 4)).ToArray();
	}
}

public class SpriteTests
{
	static void Run(RulesStage stage, params PhantomSprite[] sprites)
	{
		// Update runs before Draw, so each frame shows the state after its own actions.
		stage.onFrame = () => { foreach (PhantomSprite s in sprites) { s.Update(); s.Draw(); } };
	}

	[Fact]
	public void TransformActionsWaitForTheirStartInterpolateAndKeepTheirEnd()
	{
		Play play;
		RulesStage stage = RulesStage.Start(out play);
		PhantomSprite s = new PhantomSprite(new PhantomTexture(stage.gfxA, 0.2f, 0.1f));
		s.SetMidPosition(0.5f, 0.5f);
		float t = PhantomUtil.PhantomGetTimeMS();
		s.QueueFade(t + 100, 0.5f, 400);
		s.QueueScale(t, 1, 2, 400);
		s.QueueXScale(t, 1, 0.5f, 400);
		s.QueueYScale(t, 1, 3, 400);
		s.QueueRotation(t, 400, 0, 90);
		s.QueueHorizontalFlip(t + 300, true);
		s.QueueVerticalFlip(t + 300, true);
		s.QueueVisible(t + 700, false);
		Run(stage, s);

		play.Command("wait 50");
		// At 50 ms the rotation is 90 * 50 / 400 = 11.25, and the fade starting at 100 ms has not
		// begun.
		Assert.EndsWith("alpha 1 rotation 11.25", Play.Show()[0]);
		play.Command("wait 150");
		// At 200 ms scale is 1.5, xScale 0.75 and yScale 2, so size is 0.2 * 1.5 * 0.75 by 0.1 *
		// 1.5 * 2; alpha is 1 - 0.5 * 100 / 400 = 0.875. The flips due at 300 ms leave uv[0]
		// unflipped so far.
		Assert.Equal(new[] { "gfxA uv 0 0 1 1 at 0.5 0.5 size 0.225 0.3 alpha 0.875 rotation 45" }, Play.Show());
		Assert.Equal(new Vector2(0, 0), FirstUv());

		play.Command("wait 400");
		// At 600 ms every transform holds its end value, and the two flips move uv[0] to 1, 1.
		Assert.Equal(new[] { "gfxA uv 0 0 1 1 at 0.5 0.5 size 0.2 0.6 alpha 0.5 rotation 90" }, Play.Show());
		Assert.Equal(new Vector2(1, 1), FirstUv());

		play.Command("wait 200");
		// At 800 ms the sprite has been hidden since 700 ms and its queue is empty.
		Assert.Empty(Play.Show());
		Assert.True(s.ActionsComplete());
	}

	static Vector2 FirstUv()
	{
		// Only one sprite is drawn in that test, so the first active RenderObject is its quad.
		return Engine.LiveObjects().First(g => g.active && g.name == "RenderObject").GetComponent<MeshFilter>().mesh.uv[0];
	}

	[Fact]
	public void MovesFollowTheirCurvesParabolaAndSpeedAndClearingKeepsThePlace()
	{
		Play play;
		RulesStage stage = RulesStage.Start(out play);
		PhantomSprite[] s = new PhantomSprite[6];
		for (int i = 0; i < s.Length; i++) s[i] = new PhantomSprite(new PhantomTexture(stage.gfxA, 0.1f, 0.1f));
		float t = PhantomUtil.PhantomGetTimeMS();
		s[0].QueueMove(t, new PhantomPoint(0.1f, 0.2f), new PhantomPoint(0.5f, 0.2f), 400);
		s[1].QueueMove(t, new PhantomPoint(0.1f, 0.3f), new PhantomPoint(0.5f, 0.3f), 400, PhantomSpriteInterpolationCurveTypes.EXPONENTIAL, 2, 0);
		s[2].QueueMove(t, new PhantomPoint(0.1f, 0.4f), new PhantomPoint(0.5f, 0.4f), 400, PhantomSpriteInterpolationCurveTypes.SWAPPED_EXPONENTIAL, 2, 0);
		s[3].QueueMove(t, new PhantomPoint(0.1f, 0.5f), new PhantomPoint(0.5f, 0.5f), 400, PhantomSpriteInterpolationCurveTypes.EXPONENTIAL, 0, 0);
		s[4].QueueSkewedParabola(t, new PhantomPoint(0.1f, 0.9f), new PhantomPoint(0.5f, 0.7f), -0.4f, 400);
		s[5].SetMidPosition(0.1f, 0.1f);
		// From 0.1, 0.1 to 0.4, 0.5 is 0.5 away, which takes 2000 ms at 0.25 per second; that
		// duration is returned.
		Assert.Equal(2000f, s[5].QueueMoveAtSpeed(t, new PhantomPoint(0.4f, 0.5f), 0.25f), 2);
		// The dummy action runs from 100 ms to 700 ms, keeping s[2]'s queue open after its move.
		s[2].QueueDummyAction(t + 100, 600);
		Run(stage, s);

		play.Command("wait 200");
		// At 200 ms the moves are halfway: linear 0.3; exponent 2 gives 0.1 + 0.4 * 0.25 = 0.2,
		// swapped gives 0.1 + 0.4 * 0.75 = 0.4, and exponent 0 gives linear. The parabola adds
		// -0.4 to y 0.8. s[5] is a tenth of the way.
		Assert.Equal(new[] { "0.3 0.2", "0.2 0.3", "0.4 0.4", "0.3 0.5", "0.3 0.4", "0.13 0.14" }, RulesStage.At());
		// Clearing stops s[0] where it stands, at 0.3, 0.2.
		s[0].ClearActionsQueue();
		Assert.True(s[0].ActionsComplete());

		play.Command("wait 400");
		// At 600 ms s[5] is 0.3 of its way, at 0.19, 0.22.
		Assert.Equal(new[] { "0.3 0.2", "0.5 0.3", "0.5 0.4", "0.5 0.5", "0.5 0.7", "0.19 0.22" }, RulesStage.At());
		Assert.False(s[2].ActionsComplete());
		play.Command("wait 200");
		Assert.True(s[2].ActionsComplete());
		Assert.False(s[5].ActionsComplete());
	}

	[Fact]
	public void TileMapAnimationsRunForwardBackwardsLoopingAndCrossFade()
	{
		Play play;
		RulesStage stage = RulesStage.Start(out play);
		// 64-pixel tiles on a 256 x 128 sheet make 4 across and 2 down, so tile n has uv u = 0.25
		// * (n % 4), v = 0.5 * (n / 4) and size 0.25 by 0.5.
		PhantomTileMap map = new PhantomTileMap(stage.gfxB, 0.1f, 0.1f, 64, 64, 4, 2, 0, 256, 128);
		PhantomSprite[] s = new PhantomSprite[5];
		for (int i = 0; i < s.Length; i++) s[i] = new PhantomSprite(map);
		s[4].SetMidPosition(0.5f, 0.5f);
		float t = PhantomUtil.PhantomGetTimeMS();
		s[0].QueueTileMapAnimation(t, 2, 5, 10);
		s[1].QueueBackwardsTileMapAnimation(t, 2, 5, 10);
		s[2].QueueTileMapAnimation(t, 5, 2, 10);
		// frames 0 and 1 lead into a loop of 2..5, once round and on to 4
		s[3].QueueTileMapAnimation(t, 0, 4, 20, 1, 4, 2, PhantomSpriteInterpolationCurveTypes.NONE, 0, 0);
		s[4].QueueCrossFade(t, 1, 6, 400);
		// All five sprites are updated, but only the cross-fading one is drawn.
		stage.onFrame = () => { foreach (PhantomSprite p in s) p.Update(); s[4].Draw(); };
		Func<string> tiles = () => string.Join(" ", s.Take(4).Select(p => p.GetCurrentTile()));

		play.Command("wait 100");
		Assert.Equal("2 4 4 1", tiles());
		// A quarter into the 400 ms cross fade, tile 1 shows at alpha 0.75 behind tile 6 at 0.25.
		Assert.Equal(new[] { "gfxB uv 0.25 0 0.25 0.5 at 0.5 0.5 size 0.1 0.1 alpha 0.75", "gfxB uv 0.5 0.5 0.25 0.5 at 0.5 0.5 size 0.1 0.1 alpha 0.25" }, Play.Show());
		play.Command("wait 250");
		Assert.Equal("4 2 2 2", tiles());
		play.Command("wait 350");
		Assert.Equal("5 2 2 4", tiles());
		// When the cross fade ends, only tile 6 is drawn, fully opaque.
		Assert.Equal(new[] { "gfxB uv 0.5 0.5 0.25 0.5 at 0.5 0.5 size 0.1 0.1 alpha 1" }, Play.Show());
	}

	[Fact]
	public void BlursDrawStepsOfFallingAlphaAndClipsAnimate()
	{
		Play play;
		RulesStage stage = RulesStage.Start(out play);
		PhantomSprite s = new PhantomSprite(new PhantomTexture(stage.gfxA, 0.1f, 0.1f));
		s.SetMidPosition(0.5f, 0.5f);
		Run(stage, s);
		Func<string[]> atAlpha = () => Play.Show().Select(l => l.Substring(l.IndexOf(" at ") + 4).Replace(" size 0.1 0.1", "")).ToArray();

		// Two steps of 0.1 on one side put copies at 0.7 and 0.6, with alpha 1/3 and 2/3, behind
		// the sprite.
		s.QueueStaticBlur(PhantomUtil.PhantomGetTimeMS(), 0.1f, 0, 2, false);
		play.Frames(2);
		Assert.Equal(new[] { "0.7 0.5 alpha 0.333", "0.6 0.5 alpha 0.667", "0.5 0.5 alpha 1" }, atAlpha());
		// The true flag places one step on each side in y, each at alpha 1 - 1/2 = 0.5.
		s.QueueStaticBlur(PhantomUtil.PhantomGetTimeMS(), 0, 0.1f, 1, true);
		play.Frames(1);
		Assert.Equal(new[] { "0.5 0.4 alpha 0.5", "0.5 0.6 alpha 0.5", "0.5 0.5 alpha 1" }, atAlpha());

		s.QueueMotionBlur(PhantomUtil.PhantomGetTimeMS(), 2, 0);
		play.Frames(1);
		s.SetMidPosition(0.3f, 0.5f);
		s.QueueFade(PhantomUtil.PhantomGetTimeMS(), 0.5f, 10);
		play.Frames(1);
		// the trail keeps the alpha of its own frame
		Assert.Equal(new[] { "0.5 0.5 alpha 0.667", "0.3 0.5 alpha 0.5", "0.3 0.5 alpha 0.5" }, atAlpha());

		s.QueueStopBlur(PhantomUtil.PhantomGetTimeMS());
		s.QueueAnimatedClip(PhantomUtil.PhantomGetTimeMS(), new PhantomRect(0, 0, 0, 0), new PhantomRect(0.5f, 0, 0, 0.5f), 400);
		play.Command("wait 200");
		// The clip rects act as left, top, right and bottom insets of the texture: at 200 ms they
		// are 0.25 left and bottom, giving uv 0.25, 0, 0.75, 0.75 and size 0.075. The kept part
		// stays in place, so the centre moves to 0.3125, 0.4875.
		Assert.Equal(new[] { "gfxA uv 0.25 0 0.75 0.75 at 0.3125 0.4875 size 0.075 0.075 alpha 0.5" }, Play.Show());
		play.Command("wait 300");
		// At the end, halves cut from the left and bottom leave the top-right quarter, centred at
		// 0.325, 0.475.
		Assert.Equal(new[] { "gfxA uv 0.5 0 0.5 0.5 at 0.325 0.475 size 0.05 0.05 alpha 0.5" }, Play.Show());
	}
}
