/// <summary>
/// Stores per-character metrics for a font texture and turns a character into a pixel width or a UV
/// rectangle. A tile-map font (built with grid sizes) keeps integer widths and works out each
/// character's UVs from its position in the list on a fixed grid. The other kind keeps an explicit
/// UV rectangle per character and works out the width from that rectangle. Lookups scan the list in
/// order and use the first match, so the order of additions matters and later duplicates are never
/// reached.
/// </summary>
public class  PhantomFont
{
	PhantomArrayList<PhantomFontWidthInfo> fontWidths;
	UnityEngine.Texture2D fontTexture;
	int gridWidth;
	int charsPerLine;
	int charHeight;
	/// <summary>
	/// These screen reference sizes are only stored and returned here; SetPixelPerScreenDimensions
	/// replaces them.
	/// </summary>
	float fontPixelsPerScreenWidth = 1024;
	float fontPixelsPerScreenHeight = 768;
	bool bUseTileMapFont;
	int xOverlap;
	int yOverlap;
	/// <summary>
	/// These are the texture size in pixels, used to convert between pixel sizes and UV fractions.
	/// </summary>
	float texW;
	float texH;
	
	public PhantomFont(UnityEngine.Texture2D tex, float textureWidth, float textureHeight)
	{
		fontTexture = tex;
		fontPixelsPerScreenWidth = 1024;
		fontPixelsPerScreenHeight = 768;
		fontWidths = new PhantomArrayList<PhantomFontWidthInfo>();
		bUseTileMapFont = false;
		xOverlap = 0;
		yOverlap = 0;
		texW = textureWidth;
		texH = textureHeight;
	}
	
	public PhantomFont(UnityEngine.Texture2D tex, int gridWidth, int charHeight, int charsPerLine, float textureWidth, float textureHeight)
	{
		fontTexture = tex;
		this.gridWidth = gridWidth;
		this.charHeight = charHeight;
		this.charsPerLine = charsPerLine;
		fontPixelsPerScreenWidth = 1024;
		fontPixelsPerScreenHeight = 768;
		fontWidths = new PhantomArrayList<PhantomFontWidthInfo>();
		bUseTileMapFont = true;
		xOverlap = 0;
		xOverlap = 0;
		texW = textureWidth;
		texH = textureHeight;
	}
	
	/// <summary>
	/// Adds an entry for each code from 0 to count-1 with width widths[i], so widths needs at least
	/// count items. When called on an empty tile-map font, each list index equals its character
	/// code, which lines up the grid cells; a count other than 256 only logs a warning.
	/// </summary>
	public void AddStandardAsciiCharacters(int[] widths, int count)
	{
		if(count != 256)
		{
			UnityEngine.Debug.LogWarning("The number of characters passed to AddStandardAsciiCharacters() was not 256!");
		}
		for(int i = 0; i < count; i++)
		{
			PhantomFontWidthInfo newInfo = new PhantomFontWidthInfo((char)i, widths[i]);
			
			fontWidths.Add(newInfo);
		}
	}
	
	public void AddCharacter(char letter, PhantomRect uvRect)
	{
		if(bUseTileMapFont == true)
		{
			UnityEngine.Debug.Log("Warning: calling AddCharacter with a uvRect for a TileMap font.");
		}
		PhantomFontWidthInfo newInfo = new PhantomFontWidthInfo(letter, uvRect);
		fontWidths.Add(newInfo);
	}
	
	public void AddCharacter(char letter, int width)
	{
		if(bUseTileMapFont == false)
		{
			UnityEngine.Debug.Log("Warning: calling AddCharacter with an int width for a non-TileMap font");
		}
		PhantomFontWidthInfo newInfo = new PhantomFontWidthInfo(letter, width);
		fontWidths.Add(newInfo);
	}
	
	public int GetCharacterWidth(char letter)
	{
		int i;
		for(i = 0; i < fontWidths.Size(); i++)
		{
			PhantomFontWidthInfo current = fontWidths[i];
			if(current.letter == letter)
			{
				if(bUseTileMapFont == true)
				{
					return current.width;
				}
				else
				{
					// For example, a UV width of 0.05 on a 512-pixel texture gives 25.6, which is
					// truncated to 25.
					return (int)(current.uvRect.w * texW);
				}
			}
		}
		return 0;
	}
	
	public int GetCharacterHeight()
	{
		if(bUseTileMapFont == true)
		{
			return charHeight;
		}
		else
		{
			// Only the first entry's height is used, and the result is 0 when no characters have
			// been added.
			if(fontWidths.Size() > 0)
			{
				//Height is stored as a percentage of the real texture height, have to get the pixel amount
				return (int)(fontWidths[0].uvRect.h * texH);
			}
		}
		return 0;
	}
	
	public PhantomRect GetCharUVRect(char letter)
	{
		int index = -1;
		float width = 0;
		for(int i = 0; i < fontWidths.Size(); i++)
		{
			PhantomFontWidthInfo current = fontWidths[i];
			if(current.letter == letter)
			{
				index = i;
				width = current.width;
				break;
			}
		}
		
		if(index != -1)
		{
			if(bUseTileMapFont == true)
			{
				// For example, with 16 characters per line, a 32-pixel grid, 32-pixel rows and a
				// 512x512 texture, index 65 lands in column 1 and row 4 (by integer division).
				// That gives x = 32/512 = 0.0625 and v = 4 × 32/512 = 0.25. A charsPerLine of 0
				// throws DivideByZeroException.
				float newX = (index % charsPerLine) * gridWidth;
				float newV = (index / charsPerLine);
				
				// The UV width comes from the character's own width rather than gridWidth, so a
				// narrow glyph samples only the left part of its cell.
				return new PhantomRect(newX/ texW, newV * (charHeight / texH), width / texW, charHeight / texH);
			}
			return fontWidths[index].uvRect;
		}
		// A character that was never added gets an all-zero rectangle.
		return new PhantomRect(0, 0, 0, 0);
	}
	
	public UnityEngine.Texture2D GetFontTexture()
	{
		return fontTexture;
	}
	
	public void SetPixelPerScreenDimensions(float w, float h)
	{
		fontPixelsPerScreenWidth = w;
		fontPixelsPerScreenHeight = h;
	}
	
	public float GetPixelsPerScreenWidth()
	{
		return fontPixelsPerScreenWidth;
	}
	
	public float GetPixelsPerScreenHeight()
	{
		return fontPixelsPerScreenHeight;
	}
	
	public void SetOverlap(int x, int y)
	{
		xOverlap = x;
		yOverlap = y;
	}
	
	public int GetXOverlap()
	{
		return xOverlap;
	}
	
	public int GetYOverlap()
	{
		return yOverlap;
	}
}
