/// <summary>
/// Holds four float channels: red, green, blue and alpha. Init overwrites all four in place, as the
/// constructor does.
/// </summary>
public struct PhantomColor
{
	public float r;
	public float g;
	public float b;
	public float a;
	
	public PhantomColor(float newR, float newG, float newB, float newA)
	{
		r = newR;
		g = newG;
		b = newB;
		a = newA;
	}
	
	public void Init(float newR, float newG, float newB, float newA)
	{
		r = newR;
		g = newG;
		b = newB;
		a = newA;
	}
	
}
