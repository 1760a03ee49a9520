/// <summary>
/// Steps a looping frame index from startFrame to endFrame on a millisecond clock and draws that
/// frame, or startFrame when not animating, from a tile map. StartAnimating resets the clock and
/// frame. Update must then be called each tick to advance the frame, and StopAnimating rewinds to
/// startFrame.
/// </summary>
public class AnimatingSymbol
{
  #region Members
  private int startFrame;
  private int endFrame;
  private float fps; 
  private PhantomTileMap symbolTileMap;

  private bool isAnimating;
  private float lastUpdateTime;
  private int currentFrame;
  #endregion
  #region Methods
  public AnimatingSymbol(PhantomTileMap symbolTileMapIn, int startFrameIn, int endFrameIn, int holdFrameIn, float fpsIn)
  {
    symbolTileMap = symbolTileMapIn;
    startFrame = startFrameIn;
    endFrame = endFrameIn;
    fps = fpsIn;

    isAnimating = false;
    currentFrame = startFrameIn;
    lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
  }
  public void Update()
  {
    if (isAnimating)
    {
      // Each frame lasts 1000 / fps ms, e.g. 125 ms at 8 fps. The clock is reset to now rather
      // than advanced, so at most one frame passes per Update and a late tick delays all later
      // frames.
      float nextFrameTime = lastUpdateTime + (1000.0f / fps);
      if (PhantomUtil.PhantomGetTimeMS() > nextFrameTime)
      {
        lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
        currentFrame++;
        if (currentFrame > endFrame)
        {
          currentFrame = startFrame;
        }
      }
    }
  }
  public void DrawMid(float xMid, float yMid, bool animating, RenderTransform transform)
  {
    if (animating)
    {
      symbolTileMap.DrawMid(currentFrame, xMid, yMid, transform);
    }
    else
    {
      symbolTileMap.DrawMid(startFrame, xMid, yMid, transform);
    }
  }
  public void StartAnimating()
  {
    isAnimating = true;
    lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
    currentFrame = startFrame;
  }
  public void StopAnimating()
  {
    isAnimating = false;
    currentFrame = startFrame;
  }
  #endregion
}
