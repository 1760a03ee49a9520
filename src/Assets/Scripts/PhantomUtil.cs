using UnityEngine;

public class PhantomUtil {
	//Ugly, but need some GetTime method here so that we can track the
	//time intervals correctly, without creating a lot of external dependencies
	public static float timeOffset = 0;
	
	public static bool IsPointInRect(PhantomPoint p, PhantomRect r) {
		if(p.x >= r.x && p.y >= r.y && p.x <= r.x + r.w && p.y <= r.y + r.h) return true;
		return false;
	}

	public static PhantomPoint GetCurrentMouseCoord() {
		float renderingWidth;

		if(DrawUtils.GetAspectRatio() == AspectRatios.AR_4X3) {
			if(DrawUtils.GetStretchMode() == StretchMode.FILL_SCREEN) {
				renderingWidth = ((float)Screen.width / (float)(Screen.height)) * 0.75f * 800f;
			} else {
				renderingWidth = 800f;
			}
		
			float renderingSize = (((float)Screen.height / 600f) * renderingWidth);

			//calculate distance from left side of screen to rendered screen.
			float left = (Screen.width - renderingSize) / 2f;

			//convert mousePosition into logical coords!
		
			PhantomPoint p = new PhantomPoint((Input.mousePosition.x - left) * (renderingWidth / renderingSize), 600f - (Input.mousePosition.y) * (600f / (float)Screen.height));
			p.x /= renderingWidth;
			p.y /= 600f;

			return p;
		} else {
			if(DrawUtils.GetStretchMode() == StretchMode.FILL_SCREEN) {
				renderingWidth = ((float)Screen.width / (float)(Screen.height)) * 0.5625f * 1280f;
			} else {
				renderingWidth = 1280f;
			}
			
			float renderingSize = (((float)Screen.height / 720f) * renderingWidth);

			//calculate distance from left side of screen to rendered screen.
			float left = (Screen.width - renderingSize) / 2f;
			
			//convert mousePosition into logical coords!
			
			PhantomPoint p = new PhantomPoint((Input.mousePosition.x - left) * (renderingWidth / renderingSize), 720f - (Input.mousePosition.y) * (720f / (float)Screen.height));
			p.x /= renderingWidth;
			p.y /= 720f;
			
			return p;
		}
	}

	//seriously... need some Time.time alternative with a real method
	public static float PhantomGetTimeMS() {
		return (Time.time - timeOffset) * 1000.0f;
	}

	/* some internal utilities to convert shit */
	public static Color GetUnityColorFromPhantomColor(PhantomColor c) {
		return new Color(c.r, c.g, c.b, c.a);
	}

	//y1 and y2 are interpreted vertically. useful for jumping calcs
	public static float SkewedParabola(float y1, float y2, float height, float interp) {
		
		if(interp < 0) {
			interp = 0;
		} else if(interp > 1) {
			interp = 1;
		}
		
		return (height * (-Mathf.Pow(2f * (interp - 0.5f), 2) + 1.0f)) + (interp * (y2 - y1)) + y1;
	}

	//creates a rect centered at that coord
	public static PhantomRect CreateRectFromCenterCoord(float centerX, float centerY, float width, float height) {
		return new PhantomRect(centerX - width / 2, centerY - height / 2, width, height);
	}

	public static Rect CreateRectForGUI(float x, float y, float w, float h) {
		float RENDER_WIDTH = 1280 * ((float)Screen.height/720f);
		float renderingSize = (RENDER_WIDTH - Screen.width) / 2;

		return new Rect(x * RENDER_WIDTH - renderingSize, y * Screen.height, w * RENDER_WIDTH, h * Screen.height);
	}
}
