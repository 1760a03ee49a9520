/*
 * A rectangle stored as a corner x,y with width w and height h. Center returns x+w/2, y+h/2.
 * Contains is inclusive on all four edges, so for (0,0,1,1) the point (1,1) counts as inside.
 */
using UnityEngine;

public struct PhantomRect
	{			
		public PhantomRect( float newX, float newY, float newW, float newH )
		{
			x = newX;
			y = newY;
			w = newW;
			h = newH;
		}
		
		public void Init( float newX, float newY, float newW, float newH )
		{
			x = newX;
			y = newY;
			w = newW;
			h = newH;
		}
		
		public PhantomPoint Center()
		{
			return new PhantomPoint( x + w/2, y + h/2 );
		}
		
		public bool Contains(PhantomPoint p)
		{
			if(p.x >= x && p.y >= y && p.x <= (x+w) && p.y <= (y+h)) return true;
			else return false;
		}
		
		public float x;
		public float y;
		public float w;
		public float h;
	}
