/// <summary>
/// Holds one sprite-sheet texture with its tile grid and pixel size, and draws a single tile from
/// it. It computes a normalized source rectangle from a local tile index and from the tile size and
/// border padding that the caller passes in.
/// </summary>
public class PhantomTileMapTexture {
	public PhantomTexture texture;
	public int tilesPerLine;
	public int numLines;
	public float w;
	public float h;
	
	public PhantomTileMapTexture(PhantomTexture tex, int tilesPerLine, int numLines, float width, float height) {
		this.texture = tex;
		this.tilesPerLine = tilesPerLine;
		this.numLines = numLines;
		w = width;
		h = height;
	}
	
	public int GetNumFrames() {
		return tilesPerLine*numLines;
	}
	
	public void DrawMid(int tileIdx, float xMid, float yMid, float drawWidth, float drawHeight, float tileWidth, float tileHeight, float borderSize, PhantomRect rectModifier, RenderTransform transform) {
		if (texture == null) return;
		if (texture.GetWidth() == 0 || texture.GetHeight() == 0) return;
		
		PhantomRect drawRect = new PhantomRect(xMid - drawWidth / 2, yMid - drawHeight / 2, drawWidth, drawHeight);
		PhantomRect extractRect = new PhantomRect(((tileIdx % tilesPerLine)*(tileWidth + borderSize*2) + borderSize) / w, ((tileIdx / tilesPerLine)*(tileHeight + borderSize*2) + borderSize) / h, tileWidth / w, tileHeight / h);
		
		// rectModifier trims fractions of the tile from each side: x from the left, y from the
		// top, w from the right and h from the bottom. Screen and source rectangles shrink alike,
		// so the visible part is not stretched. For example, x = 0.25 shifts both a quarter to the
		// right and keeps 0.75 of the width.
		drawRect.x += rectModifier.x * drawWidth;
		drawRect.y += rectModifier.y * drawHeight;
		drawRect.w *= (1-rectModifier.x-rectModifier.w);
		drawRect.h *= (1-rectModifier.y-rectModifier.h);
		extractRect.x += rectModifier.x*extractRect.w;
		extractRect.y += rectModifier.y*extractRect.h;
		extractRect.w *= (1-rectModifier.x-rectModifier.w);
		extractRect.h *= (1-rectModifier.y-rectModifier.h);
		
		// Skipped when trimming leaves no height to draw.
		if (drawRect.h > 0 && extractRect.h > 0) texture.Draw(drawRect, extractRect, transform);
	}
	
	public void Draw(int tileIdx, PhantomRect drawRect, float tileWidth, float tileHeight, float borderSize, RenderTransform transform) {
		if (texture == null) return;
		if (texture.GetWidth() == 0 || texture.GetHeight() == 0) return;
		
		PhantomRect extractRect = new PhantomRect(((tileIdx % tilesPerLine)*(tileWidth + borderSize*2) + borderSize) / w, ((tileIdx / tilesPerLine)*(tileHeight + borderSize*2) + borderSize) / h, tileWidth / w, tileHeight / h);
		
		texture.Draw(drawRect, extractRect, transform);
	}
}
