/*
 * A mutable two-component float point. RotateAroundPoint returns a new point, rotated by the given
 * radians about orig using the standard rotation matrix, so (1,0) turned π/2 about the origin
 * gives (0,1).
 */
using UnityEngine;

public struct PhantomPoint
{
	public PhantomPoint(float newX, float newY)
	{
		x = newX;
		y = newY;
	}
		
	public void Init(float newX, float newY)
	{
		x = newX;
		y = newY;
	}
	
	public PhantomPoint RotateAroundPoint(PhantomPoint orig, float radians)
	{
		return new PhantomPoint(orig.x + ((x-orig.x)*Mathf.Cos(radians) - (y-orig.y)*Mathf.Sin(radians)), orig.y + ((x-orig.x)*Mathf.Sin(radians) + (y-orig.y)*Mathf.Cos(radians)));
	}

	public PhantomPoint Add(PhantomPoint p)
	{
		return new PhantomPoint(x + p.x,y + p.y);
	}
	
	public float x;
	public float y;
}
