/*
 * Drives fonts, texts, tile maps and animated tile maps through RulesStage frames and checks the
 * draw lines Play.Show reports, each giving texture, uv rect, centre, size and alpha as screen
 * fractions. Each test starts a stage, builds sprites, sets stage.onFrame to update and draw them,
 * then steps frames or waits by command before asserting. Play.Show, RulesStage.At and
 * Engine.LiveObjects are static, so counts are checked as differences from a count taken earlier.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TextAndTileMapTests
{
	/// <summary>
	/// Exists only to read PhantomText's protected static update list; its private constructor
	/// means it is never built.
	/// </summary>
	class TextList : PhantomText
	{
		TextList(PhantomFont font) : base(font) { }
		public static int Count { get { return m_updateObjects.Size(); } }
	}

	[Fact]
	public void FontsGiveCharacterRectsWidthsAndOverlap()
	{
		Play play;
		RulesStage stage = RulesStage.Start(out play);
		PhantomFont uvFont = new PhantomFont(stage.gfxA, 256f, 64f);
		uvFont.AddCharacter('A', new PhantomRect(0, 0, 0.125f, 0.5f));
		uvFont.AddCharacter('B', new PhantomRect(0.125f, 0, 0.0625f, 0.5f));
		PhantomFont gridFont = new PhantomFont(stage.gfxB, 32, 32, 2, 64f, 64f);
		gridFont.AddCharacter('a', 20);
		gridFont.AddCharacter('b', 30);
		gridFont.AddCharacter('c', 24);
		gridFont.SetOverlap(4, 0);
		// '?' has no character, so "A?B" draws only A and B, 32 + 16 px of the 256-px-wide
		// texture, giving a u width of 0.125 + 0.0625 = 0.1875.
		PhantomSprite[] s = { new PhantomSprite("A?B", uvFont), new PhantomSprite("c", gridFont), new PhantomSprite("ab", gridFont) };
		for (int i = 0; i < s.Length; i++) s[i].SetMidPosition(0.5f, 0.25f * (i + 1));
		// a text set in one font and then given another is laid out again in the new one
		gridFont.AddCharacter('A', 16);
		PhantomText text = new PhantomText(uvFont);
		text.SetText("A");
		text.SetFont(gridFont);
		text.SetAnchorPosition(0.5f, 0.9f);
		stage.onFrame = () => { foreach (PhantomSprite p in s) { p.Update(); p.Draw(); } if (text != null) text.Draw(null); };

		// Two-character "ab" spans 20 + 30 − 4 = 46 px, 0.0449 of the width, while a lone "c"
		// keeps its full 24 px.
		play.Frames(1);
		// 48 px of 1024 wide, 32 of 768 high; grid chars are their own width less 4 of overlap
		Assert.Equal(new[] {
			"gfxA uv 0 0 0.1875 0.5 at 0.5 0.25 size 0.0469 0.0417 alpha 1",
			"gfxB uv 0 0.5 0.375 0.5 at 0.502 0.5 size 0.0234 0.0417 alpha 1",
			"gfxB uv 0 0 0.9688 0.5 at 0.502 0.75 size 0.0449 0.0417 alpha 1",
			"gfxB uv 0.5 0.5 0.25 0.5 at 0.502 0.9 size 0.0156 0.0417 alpha 1" }, Play.Show());

		// a destroyed text leaves the scene and the texts' update list
		int texts = TextList.Count, objects = Engine.LiveObjects().Count();
		// Destroying before the frame drops it from the next Show; nulling the reference stops
		// onFrame drawing it.
		text.OnDestroy();
		text = null;
		play.Frames(1);
		Assert.Equal(texts - 1, TextList.Count);
		Assert.Equal(objects - 1, Engine.LiveObjects().Count());
		Assert.Equal(3, Play.Show().Count);
	}

	[Fact]
	public void TextAlignsFromItsAnchorTakesTheTransformColourAndHidesWhenNotDrawn()
	{
		Play play;
		RulesStage stage = RulesStage.Start(out play);
		PhantomFont font = new PhantomFont(stage.gfxA, 256f, 64f);
		font.AddCharacter('A', new PhantomRect(0, 0, 0.125f, 0.5f));
		PhantomSprite[] s = { new PhantomSprite("A", font), new PhantomSprite("A", font), new PhantomSprite("A", font) };
		foreach (PhantomSprite p in s) p.SetMidPosition(0.5f, 0.4f);
		// With left and top alignment the anchor is a corner: the doubled size 0.0625 by 0.0833
		// puts the centre at 0.5 + 0.03125 and 0.4 + 0.0417.
		s[0].SetTextOrientation(PhantomText.PHANTOM_TEXT_ALIGN_LEFT | PhantomText.PHANTOM_TEXT_ALIGN_TOP);
		s[0].SetScale(2);
		// Right and bottom alignment shifts the other way by half the unscaled size, to 0.4844 and
		// 0.3792.
		s[1].SetTextOrientation(PhantomText.PHANTOM_TEXT_ALIGN_RIGHT | PhantomText.PHANTOM_TEXT_ALIGN_BOTTOM);
		s[2].SetTextColor(new PhantomColor(0.5f, 1, 0.25f, 0.8f));
		// The fade level multiplies the colour's 0.8 alpha down to 0.4.
		s[2].SetFadeLevel(0.5f);
		// Queued 100 ms ahead, so the first frame still shows a single A.
		s[2].QueueChangeText(PhantomUtil.PhantomGetTimeMS() + 100, "AA");
		int drawn = 3;
		stage.onFrame = () => { foreach (PhantomSprite p in s) p.Update(); foreach (PhantomSprite p in s.Take(drawn)) p.Draw(); };

		play.Frames(1);
		Assert.Equal(new[] { "0.5313 0.4417", "0.4844 0.3792", "0.5 0.4" }, RulesStage.At());
		Assert.Equal(new[] { "size 0.0625 0.0833 alpha 1", "size 0.0313 0.0417 alpha 1", "size 0.0313 0.0417 alpha 0.4" },
			Play.Show().Select(l => l.Substring(l.IndexOf("size"))));
		// Only s[2]'s object has alpha below 0.5, so this picks it out to check that its rgb
		// reached the material.
		Color c = Engine.LiveObjects().First(g => g.active && g.name == "TextObject" && g.renderer.material.color.a < 0.5f).renderer.material.color;
		Assert.Equal(new[] { 0.5f, 1, 0.25f }, new[] { c.r, c.g, c.b });

		play.Command("wait 100");
		Assert.EndsWith("size 0.0625 0.0417 alpha 0.4", Play.Show()[2]);
		// Texts not drawn in a frame are hidden, so At lists only s[0].
		drawn = 1;
		play.Frames(1);
		Assert.Equal(new[] { "0.5313 0.4417" }, RulesStage.At());
	}

	[Fact]
	public void TileMapFramesSpanTexturesAndDrawClipped()
	{
		Play play;
		RulesStage stage = RulesStage.Start(out play);
		// 60 px tiles with a 2 px border: 8 frames on gfxA, then 3 in a row on gfxB
		PhantomTileMap map = new PhantomTileMap(stage.gfxA, 0.2f, 0.1f, 60, 60, 4, 2, 2, 256, 128);
		// gfxA's 4 by 2 grid gives tiles 0 to 7, so tiles 8 to 10 lie on gfxB; tile 9 starts at 64
		// + 2 px, u 66/192 = 0.3438, with width 60/192 and v 2/64.
		map.AddTexture(stage.gfxB, 3, 1, 192, 64);
		PhantomSprite sprite = new PhantomSprite(map);
		sprite.SetCurrentTile(9);
		sprite.SetMidPosition(0.3f, 0.5f);
		// A sprite and a PhantomTexture on the same tile draw the same uv.
		PhantomTexture frame = new PhantomTexture(map, 9);
		stage.onFrame = () => {
			sprite.Update();
			sprite.Draw();
			frame.DrawMid(0.7f, 0.5f);
			// The clip keeps 30 of frame 6's 60 px each way: u starts 15 px in at 145/256, v at
			// 96/128, and the size halves to 0.1 by 0.05.
			map.DrawMid(6, 0.5f, 0.2f, new PhantomRect(0.25f, 0.5f, 0.25f, 0), null);
		};

		play.Frames(1);
		Assert.Equal(new[] {
			"gfxB uv 0.3438 0.0313 0.3125 0.9375 at 0.3 0.5 size 0.2 0.1 alpha 1",
			"gfxB uv 0.3438 0.0313 0.3125 0.9375 at 0.7 0.5 size 0.2 0.1 alpha 1",
			"gfxA uv 0.5664 0.75 0.1172 0.2344 at 0.5 0.225 size 0.1 0.05 alpha 1" }, Play.Show());
	}

	[Fact]
	public void AnimatingTileMapLoopsHoldsLoopsBackAndStops()
	{
		Play play;
		RulesStage stage = RulesStage.Start(out play);
		PhantomTileMap map = new PhantomTileMap(stage.gfxA, 0.2f, 0.1f, 64, 64, 4, 2, 0, 256, 128);
		// 0..3 then hold frame 5 for 250 ms and back to 1; 2..4 once; 0..2 and back to 1
		AnimatingTileMap[] a = {
			new AnimatingTileMap(map, map, 7, 0, 3, 10, true, 250, 5, 1),
			new AnimatingTileMap(map, 2, 4, 10, false),
			new AnimatingTileMap(map, map, 0, 0, 2, 10, true, 0, 0, 1) };
		PhantomSprite[] s = a.Select(m => new PhantomSprite(m)).ToArray();
		// SetPosition places the corner, so the drawn centre is 0.1 plus half of 0.2 by 0.1, at
		// 0.2 and 0.15.
		s[0].SetPosition(0.1f, 0.1f);
		foreach (PhantomSprite p in s) p.QueueStartAnimation(PhantomUtil.PhantomGetTimeMS());
		stage.onFrame = () => { foreach (PhantomSprite p in s) p.Update(); s[0].Draw(); };
		System.Func<string> frames = () => string.Join(" ", a.Select(m => m.GetCurrentFrame()));

		play.Frames(1);
		Assert.Equal(new[] { "gfxA uv 0 0 0.25 0.5 at 0.2 0.15 size 0.2 0.1 alpha 1" }, Play.Show());
		play.Command("wait 150");
		Assert.Equal("1 3 1", frames());
		play.Command("wait 100");
		Assert.Equal("2 4 2", frames());
		// s[1] already shows its last frame 4, yet its actions are still running.
		Assert.False(s[1].ActionsComplete());
		play.Command("wait 200");
		Assert.Equal("5 4 2", frames());
		Assert.True(s[1].ActionsComplete() && !s[0].ActionsComplete());
		// a[0] still holds frame 5 at 650 ms and is back at 1 by 750.
		play.Command("wait 200");
		Assert.Equal("5 4 2", frames());
		play.Command("wait 100");
		Assert.Equal("1 4 1", frames());
	}
}
