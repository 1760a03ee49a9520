/// <summary>
/// Static drawing helpers that hold the current aspect ratio, stretch mode and renderer. They pass
/// start, clip, offset and z-order calls on to the renderer given to SetGameRenderer. They also map
/// normalized screen coordinates into a world space centred on the screen, with y pointing up. That
/// world is 800x600 for 4:3 and 1280x720 for any other ratio, and FILL_SCREEN widens it to the real
/// screen ratio.
/// </summary>
public class DrawUtils
{
	/// <summary>
	/// It has no initializer, so it holds the enum's default value until SetStretchMode is called.
	/// </summary>
	protected static StretchMode stretchMode;
	protected static AspectRatios aspectRatio = AspectRatios.AR_4X3;
	
	/// <summary>
	/// Every forwarding method dereferences this field, so SetGameRenderer must run first or those
	/// calls throw a NullReferenceException.
	/// </summary>
	protected static GameRenderer gameRenderer;
	
	public static void  SetGameRenderer(GameRenderer gr)
	{
		gameRenderer = gr;
	}
	
	public static void  SetGameRenderOffset(float xOffset, float yOffset)
	{
		gameRenderer.SetGameRenderOffset(xOffset, yOffset);
	}
	
	public static int GetNextZPos()
	{
		return gameRenderer.GetNextZPos();
	}
	
	public static void  StartRender()
	{
		gameRenderer.StartRender();
	}
	
	public static void  SetClipRect(PhantomRect r)
	{
		gameRenderer.SetClipRect(r);
	}
	
	public static void  UnSetClipRect()
	{
		gameRenderer.UnSetClipRect();
	}
	public static void  SetAspectRatio(AspectRatios ar)
	{
		aspectRatio = ar;
	}
	
	public static AspectRatios GetAspectRatio()
	{
		return aspectRatio;
	}
	
	public static void  SetStretchMode(StretchMode sm)
	{
		stretchMode = sm;
	}
	public static StretchMode GetStretchMode()
	{
		return stretchMode;
	}
	
	//convert a rect from the screen space (0 -> 1, 0 -> 1) to the world space (right is positive x, up is positive y )
	public static PhantomRect ConvertScreenSpaceRectToWorldSpace(PhantomRect rect)
	{
		PhantomRect result = new PhantomRect();
		
		
		float realScreenRatio = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
		float realScreenW;
		if (GetAspectRatio() == AspectRatios.AR_4X3)
		{
			if (stretchMode == StretchMode.FILL_SCREEN)
			{
				// 800 * 0.75 is 600, so the width becomes 600 times the real screen ratio: 800 on
				// a 4:3 screen, about 1067 on a 16:9 screen.
				realScreenW = 800f * realScreenRatio * 0.75f;
			}
			else
			{
				realScreenW = 800f;
			}
			
			result.x = rect.x * realScreenW - realScreenW / 2 + rect.w * realScreenW / 2;
			result.y = 600f - (rect.y * 600f + 300f) - rect.h * 600f / 2;
			
			result.w = rect.w * realScreenW;
			result.h = rect.h * 600f;
		}
		else
		{
			if (stretchMode == StretchMode.FILL_SCREEN)
			{
				// 1280 * 0.5625 is 720, so the width becomes 720 times the real screen ratio.
				realScreenW = 1280f * realScreenRatio * 0.5625f;
			}
			else
			{
				realScreenW = 1280f;
			}
			// The result's x and y give the rect's centre. For example, 16:9 without fill and rect
			// (0, 0, 0.5, 0.5) give x = 0 - 640 + 320 = -320, y = 720 - 360 - 180 = 180, w 640 and
			// h 360.
			result.x = rect.x * realScreenW - realScreenW / 2 + rect.w * realScreenW / 2;
			result.y = 720f - (rect.y * 720f + 360f) - rect.h * 720f / 2;
			result.h = rect.h * 720f;
			result.w = rect.w * realScreenW;
		}
		
		return result;
	}
	
	//convert a screen point (0 -> 1, 0 -> 1) to the world space (right is positive x, up is positive y)
	public static PhantomPoint ConvertScreenSpacePointToWorldSpace(PhantomPoint point)
	{
		PhantomPoint result, temp;
		
		temp = new PhantomPoint();
		result = point;
		
		float realScreenRatio = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
		float realScreenW;
		if (GetAspectRatio() == AspectRatios.AR_4X3)
		{
			if (stretchMode == StretchMode.FILL_SCREEN)
			{
				realScreenW = 800f * realScreenRatio * 0.75f;
			}
			else
			{
				realScreenW = 800f;
			}
			result.x *= realScreenW;
			result.y *= 600f;
			temp.x = result.x - realScreenW / 2;
			temp.y = 600f - (result.y + 300f);
		}
		else
		{
			if (stretchMode == StretchMode.FILL_SCREEN)
			{
				realScreenW = 1280f * realScreenRatio * 0.5625f;
			}
			else
			{
				realScreenW = 1280f;
			}
			result.x *= realScreenW;
			result.y *= 720f;
			// Only temp is returned. For example, (0.5, 0.5) maps to (0, 0), and (0, 0) maps to
			// (-realScreenW / 2, 360), the top-left corner.
			temp.x = result.x - realScreenW / 2;
			temp.y = 720f - (result.y + 360f);
		}
		return temp;
	}
}
