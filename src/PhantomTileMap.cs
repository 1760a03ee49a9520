/// <summary>
/// Draws single tiles cut from one or more sprite-sheet textures, treating all of their tiles as
/// one continuous frame index. Textures are appended in order, and their frame counts are laid end
/// to end, so a global tile index resolves to one texture and a local index before that texture
/// draws it. Tile size, border padding and draw size are shared by every texture in the map.
/// GetFrameExtractionRect gives the same normalized source rectangle the draw methods use.
/// </summary>
public class PhantomTileMap {
	protected PhantomArrayList<PhantomTileMapTexture> textures;
	
	protected float drawWidth;
	protected float drawHeight;
	protected float tileWidth;
	protected float tileHeight;
	protected int tilesPerLine;
	protected int numLines;
	protected int borderSize;

	public PhantomTileMap(UnityEngine.Texture2D tex2D, float drawWidth, float drawHeight, float tileWidth, float tileHeight, int tilesPerLine, int numLines, int borderSize, float textureWidth, float textureHeight) {
		textures = new PhantomArrayList<PhantomTileMapTexture>();
		this.drawWidth = drawWidth;
		this.drawHeight = drawHeight;
		this.tileWidth = tileWidth;
		this.tileHeight = tileHeight;
		this.borderSize = borderSize;
		
		// The first texture takes frames from 0 onward, and each later AddTexture call appends its
		// frames after it.
		AddTexture(new PhantomTexture(tex2D), tilesPerLine, numLines, textureWidth, textureHeight);
	}
	
	public PhantomTileMap(PhantomTexture tex, float drawWidth, float drawHeight, float tileWidth, float tileHeight, int tilesPerLine, int numLines, int borderSize, float textureWidth, float textureHeight) {
		textures = new PhantomArrayList<PhantomTileMapTexture>();
		this.drawWidth = drawWidth;
		this.drawHeight = drawHeight;
		this.tileWidth = tileWidth;
		this.tileHeight = tileHeight;
		this.borderSize = borderSize;
		
		AddTexture(tex, tilesPerLine, numLines, textureWidth, textureHeight);
	}

	public void DrawMid(int tileIdx, float xMid, float yMid, RenderTransform transform) {
		DrawMid(tileIdx, xMid, yMid, new PhantomRect(0, 0, 0, 0), transform);
	}
	
	public void DrawMid(int tileIdx, PhantomPoint mid, RenderTransform transform) {
		DrawMid(tileIdx, mid.x, mid.y, transform);
	}
	
	public void DrawMid(int tileIdx, float xMid, float yMid, PhantomRect rectModifier, RenderTransform transform) {
		int textureIdx = GetTextureIndexFromFrame(tileIdx);
		int normalizedIdx = tileIdx;
		
		// Subtracting the frame counts of every earlier texture turns the global index into one
		// local to the chosen texture.
		for (int i = 0; i < textureIdx; i++) {
			normalizedIdx -= textures[i].GetNumFrames();
		}

		// This is false only when no texture has been added, because the lookup otherwise returns
		// an existing index.
		if (textureIdx < textures.Size()) {
			textures[textureIdx].DrawMid(normalizedIdx, xMid, yMid, drawWidth, drawHeight, tileWidth, tileHeight, borderSize, rectModifier, transform);
		}
	}
	
	public void Draw(int tileIdx, PhantomRect drawRect, RenderTransform transform) {
		int textureIdx = GetTextureIndexFromFrame(tileIdx);
		int normalizedIdx = tileIdx;
		
		for (int i = 0; i < textureIdx; i++) {
			normalizedIdx -= textures[i].GetNumFrames();
		}

		if (textureIdx < textures.Size()) {
			textures[textureIdx].Draw(normalizedIdx, drawRect, tileWidth, tileHeight, borderSize, transform);
		}
	}
	
	public float GetDrawWidth() {
		return this.drawWidth;
	}
	
	public float GetDrawHeight() {
		return this.drawHeight;
	}
	
	public void AddTexture(UnityEngine.Texture2D tex2D, int tilesPerLine, int numLines, float width, float height) {
		textures.PushBack(new PhantomTileMapTexture(new PhantomTexture(tex2D), tilesPerLine, numLines, width, height));
	}
	
	public void AddTexture(PhantomTexture tex, int tilesPerLine, int numLines, float width, float height) {
		textures.PushBack(new PhantomTileMapTexture(tex, tilesPerLine, numLines, width, height));
	}
	
	/// <summary>
	/// Walks the textures in order, removing each one's frame count while the frame lies beyond it.
	/// It stops at the last texture, so out-of-range frames land there. With textures of 4 and 6
	/// frames, frame 7 drops to 3 at index 1. With no textures it returns 0.
	/// </summary>
	public int GetTextureIndexFromFrame(int frame) {
		int i = 0;
		
		while (i+1 < textures.Size() && frame >= textures[i].GetNumFrames()) {
			frame -= textures[i].GetNumFrames();
			i++;
		}
		
		return i;
	}
	
	public int GetNumFrames() {
		int numFrames = 0;
		
		for (int i = 0; i < textures.Size(); i++) numFrames += textures[i].GetNumFrames();
		
		return numFrames;
	}
	
	public void SetDrawSize(PhantomPoint p) {
		drawWidth = p.x;
		drawHeight = p.y;
	}
	
	public void SetDrawSize(float x, float y) {
		drawWidth = x;
		drawHeight = y;
	}
	
	public PhantomTexture GetTilemapTexture(int textureIndex) {
		return textures[textureIndex].texture;
	}
	
	public PhantomRect GetFrameExtractionRect(int tileIdx) {
		PhantomTileMapTexture t = textures[GetTextureIndexFromFrame(tileIdx)];
		float w = t.w;
		float h = t.h;
		PhantomRect extractRect = new PhantomRect(0, 0, tileWidth / w, tileHeight / h);
		
		// Converts to a local index as drawing does, then wraps it within this texture's frame
		// count. The positive-count check stops an endless loop on an empty grid.
		for (int i = 0; textures[i] != t; i++) tileIdx -= textures[i].GetNumFrames();
		while (t.numLines * t.tilesPerLine > 0 && tileIdx >= t.numLines * t.tilesPerLine) tileIdx -= t.numLines * t.tilesPerLine;
		
		// Each cell spans the tile plus a border on both sides, and the tile starts one border in.
		// Dividing by the texture size gives a 0–1 coordinate. With 4 tiles per line, tileWidth
		// 16, border 1 and width 128, tile 5 is column 1, so x is (18+1)/128.
		extractRect.x = ((tileIdx % t.tilesPerLine)*(tileWidth + borderSize*2) + borderSize) / w;
		extractRect.y = ((tileIdx / t.tilesPerLine)*(tileHeight + borderSize*2) + borderSize) / h;
		
		return extractRect;
	}
}
