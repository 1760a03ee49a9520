/// <summary>
/// Pairs a Unity texture with a draw size and a UV rectangle and passes each draw to one
/// GameRenderer. That renderer is held in a static field shared by all instances, so
/// SetGameRenderer must run before any draw. Width and height are the size passed in, defaulting to
/// 1, not the pixel size that GetWidthPixels and GetHeightPixels read from the texture.
/// </summary>
public class PhantomTexture {
	public UnityEngine.Texture2D texture;
	
	protected float width;
	protected float height;
	public PhantomRect uvRect;
	
	/// <summary>
	/// Draw size 1 by 1 with the full texture as the UV rectangle.
	/// </summary>
	public PhantomTexture(UnityEngine.Texture2D tex) {
		this.texture = tex;
		width = 1;
		height = 1;
		uvRect = new PhantomRect(0, 0, 1, 1);
	}
	
	public PhantomTexture(UnityEngine.Texture2D tex, float w, float h) {
		this.texture = tex;
		this.width = w;
		this.height = h;
		uvRect = new PhantomRect(0, 0, 1, 1);
	}
	
	public PhantomTexture(UnityEngine.Texture2D tex, float w, float h, PhantomRect uvr) {
		this.texture = tex;
		this.width = w;
		this.height = h;
		uvRect.x = uvr.x;
		uvRect.y = uvr.y;
		uvRect.w = uvr.w;
		uvRect.h = uvr.h;
	}
	
	// Special constructor to create tilemap frames as textures.
	public PhantomTexture(PhantomTileMap tilemap, int frame) {
		// Uses the tile map's texture page for this frame, with the frame's rect as the UV
		// rectangle, so draws show only that tile at the tile map's draw size.
		PhantomTexture mapTexture = tilemap.GetTilemapTexture(tilemap.GetTextureIndexFromFrame(frame));
		texture = mapTexture.texture;
		width = tilemap.GetDrawWidth();
		height = tilemap.GetDrawHeight();
		uvRect = tilemap.GetFrameExtractionRect(frame);
	}

	protected static GameRenderer gameRenderer = null;
	
	public static void SetGameRenderer(GameRenderer gr) {
		gameRenderer = gr;
	}

	/// <summary>
	/// Centres the draw size on the point. With x 0.5 and width 0.2, the rect starts at 0.4.
	/// </summary>
	public void DrawMid(float x, float y, RenderTransform rt = null) {
		PhantomRect r = new PhantomRect(x - GetWidth() / 2, y - GetHeight() / 2, GetWidth(), GetHeight());
		gameRenderer.DrawImage(texture, r, uvRect, rt);
	}

	public void DrawMid(PhantomPoint mid, RenderTransform rt = null) {
		DrawMid(mid.x, mid.y, rt);
	}

	public void Draw(float x, float y, RenderTransform rt) {
		PhantomRect r = new PhantomRect(x, y, GetWidth(), GetHeight());
		gameRenderer.DrawImage(texture, r, uvRect, rt);
	}

	public void Draw(PhantomRect drawRect, RenderTransform rt = null) {
		gameRenderer.DrawImage(texture, drawRect, uvRect, rt);
	}
	
	/// <summary>
	/// The given extract rect takes the place of the stored uvRect for this one draw.
	/// </summary>
	public void Draw(PhantomRect drawRect, PhantomRect extractRect, RenderTransform rt) {
		gameRenderer.DrawImage(texture, drawRect, extractRect, rt);
	}

	public void DrawTexturedQuadsFromArray(PhantomColor c, PhantomPoint[] positionsArray, int count) {
		gameRenderer.DrawTexturedQuadsFromArray(texture, c, positionsArray, count);
	}

	public void DrawTexturedQuadsFromArray(PhantomColor c, PhantomPoint[] positionsArray, int count, PhantomRect uvRect) {
		gameRenderer.DrawTexturedQuadsFromArray(texture, c, positionsArray, count, uvRect);
	}

	/// <summary>
	/// Passes a null texture with a full UV rect, so the renderer draws an untextured quad.
	/// </summary>
	public static void DrawColoredQuad(PhantomRect drawRect, RenderTransform rt) {
		gameRenderer.DrawImage(null, drawRect, new PhantomRect(0, 0, 1, 1), rt);
	}
	
	public float GetWidth() {
		return width;
	}
	
	public float GetHeight() {
		return height;
	}
	
	public float GetWidthPixels() {
		return texture.width;
	}
	
	public float GetHeightPixels() {
		return texture.height;
	}
}
