/// <summary>
/// Holds a point plus, when draw is true, a render transform and three tile indices. The
/// coordinate-only and default constructors leave draw false, and the default one places coord at
/// (-1000,-1000).
/// </summary>
public class BlurPosition
{
	public BlurPosition(PhantomPoint newCoord, RenderTransform newTrans, int newTile, int newStartTile, int newEndTile)
	{
		coord = newCoord;
		trans = newTrans;
		draw = true;
		tile = newTile;
		startTile = newStartTile;
		endTile = newEndTile;
	}
	
	public BlurPosition(PhantomPoint newCoord)
	{
		coord = newCoord;
		draw = false;
	}
	
	public BlurPosition()
	{
		coord = new PhantomPoint(-1000,-1000);
		draw = false;
	}
	
	public PhantomPoint coord;
	public bool draw;
	public RenderTransform trans;
	public int tile, startTile, endTile;
}
