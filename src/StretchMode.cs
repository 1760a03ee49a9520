/// <summary>
/// FILL_SCREEN scales the rendering width by the screen's aspect ratio, while other modes keep it
/// fixed.
/// </summary>
public enum StretchMode {
	NONE,
	FILL_SCREEN
}
