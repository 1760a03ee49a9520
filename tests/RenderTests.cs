/*
 * Checks GameRenderer drawing and the screen-to-world conversions on a GameTemplate scene. Each
 * drawing test starts a frame, draws through the renderer or PhantomTexture, and reads the result
 * back from Play.Show() lines and the meshes of the active RenderObjects. Screen size, aspect
 * ratio, stretch mode and time offset are static, so tests that change them put them back at the
 * end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RenderTests
{
	static GameRenderer NewFrame(out Play play)
	{
		play = new Play(typeof(GameTemplate));
		play.Frames(1);
		GameRenderer renderer = GameObject.Find("ParentObject").GetComponent<GameRenderer>();
		// StartRender begins a new frame, so only the test's own draws are on screen.
		renderer.StartRender();
		return renderer;
	}

	static Texture2D Tex(string name)
	{
		Texture2D tex = new Texture2D(64, 64);
		tex.name = name;
		return tex;
	}

	static GameObject[] Drawn()
	{
		// Farther objects have larger z, so descending z lists them back to front, the order
		// Play.Show() uses.
		return Engine.LiveObjects().Where(go => go.name == "RenderObject" && go.active).OrderByDescending(go => go.transform.position.z).ToArray();
	}

	[Fact]
	public void LaterDrawsAreInFrontAndLastFramesDrawsGo()
	{
		Play play;
		GameRenderer renderer = NewFrame(out play);
		PhantomRect all = new PhantomRect(0, 0, 1, 1);
		renderer.DrawImage(Tex("back"), new PhantomRect(0.1f, 0.1f, 0.2f, 0.2f), all, null);
		renderer.DrawImage(Tex("front"), new PhantomRect(0.1f, 0.1f, 0.2f, 0.2f), all, null);
		// A PhantomRect is left, top, width, height: 0.1, 0.1, 0.2, 0.2 is centred at 0.2, 0.2.
		// The later draw is listed after the first, in front of it.
		Assert.Equal(new[] { "back uv 0 0 1 1 at 0.2 0.2 size 0.2 0.2 alpha 1", "front uv 0 0 1 1 at 0.2 0.2 size 0.2 0.2 alpha 1" }, Play.Show());

		// A new frame drops everything from the last one.
		renderer.StartRender();
		renderer.DrawImage(Tex("next"), new PhantomRect(0.5f, 0.5f, 0.5f, 0.5f), all, null);
		Assert.Equal(new[] { "next uv 0 0 1 1 at 0.75 0.75 size 0.5 0.5 alpha 1" }, Play.Show());
	}

	[Fact]
	public void UvPartFlipsScaleRotationAndTint()
	{
		Play play;
		GameRenderer renderer = NewFrame(out play);
		RenderTransform rt = new RenderTransform(30, new PhantomColor(1, 0.5f, 1, 0.25f), 2);
		rt.xScale = 0.5f;
		rt.horizFlip = true;
		// Width is 0.4 * scale 2 * xScale 0.5 = 0.4 and height 0.2 * 2 = 0.4, centred where the
		// unscaled rect is, at 0.3, 0.3; alpha is the tint's 0.25.
		renderer.DrawImage(Tex("img"), new PhantomRect(0.1f, 0.2f, 0.4f, 0.2f), new PhantomRect(0.25f, 0, 0.5f, 0.5f), rt);
		rt.horizFlip = false;
		rt.vertFlip = true;
		renderer.DrawImage(Tex("img"), new PhantomRect(0.1f, 0.2f, 0.4f, 0.2f), new PhantomRect(0.25f, 0, 0.5f, 0.5f), rt);

		Assert.Equal("img uv 0.25 0 0.5 0.5 at 0.3 0.3 size 0.4 0.4 alpha 0.25 rotation 30", Play.Show()[0]);
		GameObject[] drawn = Drawn();
		Mesh mirrored = drawn[0].GetComponent<MeshFilter>().mesh;
		// The uv part 0..0.5 down becomes mesh v 1..0.5, since mesh v counts up; a horizontal flip
		// swaps u between vertices 0 and 2, and a vertical flip swaps v.
		Assert.Equal(new Vector2(0.75f, 0.5f), mirrored.uv[0]);
		Assert.Equal(new Vector2(0.25f, 1f), mirrored.uv[2]);
		Mesh upsideDown = drawn[1].GetComponent<MeshFilter>().mesh;
		Assert.Equal(new Vector2(0.25f, 1f), upsideDown.uv[0]);
		Assert.Equal(new Vector2(0.75f, 0.5f), upsideDown.uv[2]);
		Assert.Equal(new Color(1, 0.5f, 1, 0.25f), drawn[0].renderer.material.color);
	}

	[Fact]
	public void ClipRectCutsTheImageAndItsUvAndTheOffsetShiftsIt()
	{
		Play play;
		GameRenderer renderer = NewFrame(out play);
		PhantomRect all = new PhantomRect(0, 0, 1, 1);
		renderer.SetClipRect(new PhantomRect(0, 0, 0.5f, 1));
		// The clip keeps x below 0.5, so the 0.25..0.75 image keeps its left half: 0.25 wide,
		// centred at 0.375, uv width 0.5. The image at 0.6 is wholly outside and is not drawn.
		renderer.DrawImage(Tex("cut"), new PhantomRect(0.25f, 0, 0.5f, 0.5f), all, null);
		renderer.DrawImage(Tex("outside"), new PhantomRect(0.6f, 0, 0.2f, 0.2f), all, null);
		renderer.UnSetClipRect();
		renderer.SetGameRenderOffset(0.1f, 0.2f);
		// The offset is added to positions: centre 0.7, 0.1 becomes 0.8, 0.3.
		renderer.DrawImage(Tex("moved"), new PhantomRect(0.6f, 0, 0.2f, 0.2f), all, null);

		Assert.Equal(new[] { "cut uv 0 0 0.5 1 at 0.375 0.25 size 0.25 0.5 alpha 1", "moved uv 0 0 1 1 at 0.8 0.3 size 0.2 0.2 alpha 1" }, Play.Show());
	}

	[Fact]
	public void ColouredQuadsAndQuadArrays()
	{
		Play play;
		NewFrame(out play);
		PhantomTexture.DrawColoredQuad(new PhantomRect(0, 0, 1, 0.5f), new RenderTransform(0, new PhantomColor(0, 0, 0, 0.5f), 1));
		PhantomPoint[] corners = {
			new PhantomPoint(0.1f, 0.1f), new PhantomPoint(0.2f, 0.1f), new PhantomPoint(0.2f, 0.2f), new PhantomPoint(0.1f, 0.2f),
			new PhantomPoint(0.5f, 0.5f), new PhantomPoint(0.7f, 0.5f), new PhantomPoint(0.7f, 0.9f), new PhantomPoint(0.5f, 0.9f) };
		// Eight corners form two quads from the uv part 0.5, 0, 0.5, 0.25; the line reports their
		// bounding box, 0.1..0.7 by 0.1..0.9.
		new PhantomTexture(Tex("tiles")).DrawTexturedQuadsFromArray(new PhantomColor(1, 1, 1, 0.75f), corners, 2, new PhantomRect(0.5f, 0, 0.5f, 0.25f));

		Assert.Equal(new[] { "quad uv 0 0 1 1 at 0.5 0.25 size 1 0.5 alpha 0.5", "tiles uv 0.5 0 0.5 0.25 at 0.4 0.5 size 0.6 0.8 alpha 0.75" }, Play.Show());
		Mesh quads = Drawn()[1].GetComponent<MeshFilter>().mesh;
		// Each four-corner quad becomes triangles (0, 1, 2) and (0, 2, 3), offset by 4 for the
		// second quad.
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7 }, quads.triangles);
		// Corner 6 takes the uv part's right edge, u = 1, and its lower edge, mesh v = 1 - 0.25 =
		// 0.75.
		Assert.Equal(new Vector2(1f, 0.75f), quads.uv[6]);
	}

	[Fact]
	public void DrawUtilsConvertsForBothAspectRatiosWithAndWithoutFill()
	{
		Screen.width = 1280;
		Screen.height = 720;
		try
		{
			DrawUtils.SetAspectRatio(AspectRatios.AR_16X9);
			PhantomRect r = DrawUtils.ConvertScreenSpaceRectToWorldSpace(new PhantomRect(0, 0, 0.5f, 0.5f));
			// At 16:9 the world is 1280 x 720, centred on zero with y up; the result is centre and
			// size, so the top-left quarter is centred at -320, 180.
			Assert.Equal(new PhantomRect(-320, 180, 640, 360), r);
			Assert.Equal(new PhantomPoint(-640, 360), DrawUtils.ConvertScreenSpacePointToWorldSpace(new PhantomPoint(0, 0)));

			DrawUtils.SetAspectRatio(AspectRatios.AR_4X3);
			r = DrawUtils.ConvertScreenSpaceRectToWorldSpace(new PhantomRect(0.5f, 0.5f, 0.5f, 0.5f));
			// At 4:3 the world is 800 x 600, so the bottom-right quarter is centred at 200, -150
			// with size 400 x 300.
			Assert.Equal(new PhantomRect(200, -150, 400, 300), r);
			Assert.Equal(new PhantomPoint(400, -300), DrawUtils.ConvertScreenSpacePointToWorldSpace(new PhantomPoint(1, 1)));

			DrawUtils.SetStretchMode(StretchMode.FILL_SCREEN);
			// Filling widens the 4:3 world to the screen's shape: 800 * (1280 / 720) / (4 / 3) =
			// 1066.67.
			Assert.Equal(1066.67f, DrawUtils.ConvertScreenSpaceRectToWorldSpace(new PhantomRect(0, 0, 1, 1)).w, 0.01);
			Screen.width = 1600;
			DrawUtils.SetAspectRatio(AspectRatios.AR_16X9);
			// A 1600 x 720 screen filled at 16:9 gives a world 1600 wide, left edge -800.
			Assert.Equal(-800f, DrawUtils.ConvertScreenSpacePointToWorldSpace(new PhantomPoint(0, 0)).x, 0.01);
		}
		finally
		{
			Screen.width = 1280;
			DrawUtils.SetStretchMode(StretchMode.NONE);
			DrawUtils.SetAspectRatio(AspectRatios.AR_16X9);
		}
	}

	[Fact]
	public void MouseCoordIsTheGamesScreenWithYDown()
	{
		Screen.width = 1280;
		Screen.height = 720;
		try
		{
			DrawUtils.SetAspectRatio(AspectRatios.AR_16X9);
			Input.mousePosition = new Vector3(640, 180, 0);
			// Pixels count y up from the bottom and game coordinates count down from the top: 180
			// of 720 gives 1 - 0.25 = 0.75.
			Assert.Equal(new PhantomPoint(0.5f, 0.75f), PhantomUtil.GetCurrentMouseCoord());

			DrawUtils.SetAspectRatio(AspectRatios.AR_4X3);
			Input.mousePosition = new Vector3(400, 0, 0);
			PhantomPoint p = PhantomUtil.GetCurrentMouseCoord();
			// The 4:3 game is 960 wide in the middle of 1280, starting at 160, so pixel 400 maps
			// to (400 - 160) / 960 = 0.25.
			Assert.Equal(0.25f, p.x, 0.0001);
			Assert.Equal(1f, p.y, 0.0001);
		}
		finally
		{
			DrawUtils.SetAspectRatio(AspectRatios.AR_16X9);
		}
	}

	[Fact]
	public void PausedTimeIsKeptOutOfPhantomTime()
	{
		Play play = new Play(typeof(GameTemplate));
		play.Frames(1);
		GameController controller = GameObject.Find("GameController").GetComponent<GameController>();
		float offset = PhantomUtil.timeOffset;
		float before = PhantomUtil.PhantomGetTimeMS();
		controller.OnApplicationPause(true);
		play.Frames(60);
		controller.OnApplicationPause(false);
		// The 60 frames run while paused add nothing to game time.
		Assert.Equal(before, PhantomUtil.PhantomGetTimeMS(), 0.5);
		play.Frames(30);
		// Thirty frames after resuming add 500 ms, one frame being 1/60 s.
		Assert.Equal(before + 500, PhantomUtil.PhantomGetTimeMS(), 0.5);
		// timeOffset is static, so it is restored for later tests.
		PhantomUtil.timeOffset = offset;
	}
}
