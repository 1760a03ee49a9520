/// <summary>
/// Holds the settings for one draw: rotation, tint, global and per-axis scale, flips, UV wrapping
/// and additive blending. Both constructors leave the flags off and the axis scales at 1, and Copy
/// returns a shallow MemberwiseClone.
/// </summary>
public class RenderTransform {
	public float rotate;
	public PhantomColor color;
	public float globalScale;
	public bool horizFlip;
	public bool vertFlip;
	public bool wrapUV;
	public bool bAdditive;

	public float xScale;
	public float yScale;

	public RenderTransform() {
		rotate = 0;
		color = new PhantomColor(1, 1, 1, 1);
		globalScale = 1;
		horizFlip = false;
		vertFlip = false;
		wrapUV = false;
		bAdditive = false;

		xScale = 1;
		yScale = 1;
	}

	public RenderTransform(float rot, PhantomColor col, float scale) {
		rotate = rot;
		color = col;
		globalScale = scale;

		horizFlip = false;
		vertFlip = false;
		wrapUV = false;
		bAdditive = false;
		
		xScale = 1;
		yScale = 1;
	}

	public RenderTransform Copy() {
		return (RenderTransform)MemberwiseClone();
	}
}
