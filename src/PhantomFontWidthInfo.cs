/// <summary>
/// Holds one font entry: a character with either a pixel width or a UV rectangle, set by the chosen
/// constructor.
/// </summary>
public class PhantomFontWidthInfo
{
	public char letter;
	public int width;
	public PhantomRect uvRect;
	
	public PhantomFontWidthInfo(char letter, int width)
	{
		this.letter = letter;
		this.width = width;
	}
	
	public PhantomFontWidthInfo(char letter, PhantomRect uvRect)
	{
		this.letter = letter;
		this.uvRect = uvRect;
	}
}
