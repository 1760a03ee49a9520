/// <summary>
/// Plays a frame range from an animation tile map on a millisecond clock, with an optional static
/// map whose single staticFrame is drawn when not animating or when there is no animation map.
/// Every constructor stores the maps and resets the clock, then passes the timing options to
/// SetPlaybackInfo. StartAnimating begins playback, and Update, called each tick, advances frames.
/// At the end of the range playback either parks on endFrame, restarts at once, or holds on
/// holdFrame for loopDelay ms before resuming at loopBackToFrame or startFrame. The shorter DrawMid
/// overloads all reduce to the full one taking a bool.
/// </summary>
public class AnimatingTileMap
{
  #region Members
  private int staticFrame;
  private int startFrame;
  private int endFrame;
  private int holdFrame;
  /// <summary>
  /// A negative value means resume at startFrame after the end; the short constructors pass -1.
  /// </summary>
  private int loopBackToFrame;
  private bool bLoops;

  private float fps;
  private PhantomTileMap staticSymbolTileMap;
  private PhantomTileMap animationTileMap;

  private bool isAnimating;
  private float lastUpdateTime;

  /// <summary>
  /// Milliseconds to hold on holdFrame at the end of each loop; zero or less skips the hold.
  /// </summary>
  private float loopDelay;
  private int currentFrame;

  private bool bPaused;
  private float pausedStartTime;
  #endregion
  #region Methods
  public AnimatingTileMap(PhantomTileMap staticTileMapIn, PhantomTileMap animationTileMapIn, int staticFrameIn, int startFrameIn, int endFrameIn, float fpsIn)
  {
    staticSymbolTileMap = staticTileMapIn;
    animationTileMap    = animationTileMapIn;
    staticFrame = staticFrameIn;

    isAnimating = false;
    currentFrame = startFrameIn;
    lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
    bPaused = false;
    pausedStartTime = PhantomUtil.PhantomGetTimeMS();

    // The short constructors default to looping with no hold: delay 0, hold frame 0, loop-back -1.
    SetPlaybackInfo(startFrameIn, endFrameIn, fpsIn, true, 0.0f, 0, -1);
  }
  public AnimatingTileMap(PhantomTileMap staticTileMapIn, PhantomTileMap animationTileMapIn, int staticFrameIn, int startFrameIn, int endFrameIn, float fpsIn, bool loops, float fLoopDelay, int holdFrameIn, int loopBackToFrame)
  {
    staticSymbolTileMap = staticTileMapIn;
    animationTileMap    = animationTileMapIn;
    staticFrame = staticFrameIn;

    isAnimating = false;
    currentFrame = startFrameIn;
    lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
    bPaused = false;
    pausedStartTime = PhantomUtil.PhantomGetTimeMS();

    SetPlaybackInfo(startFrameIn, endFrameIn, fpsIn, loops, fLoopDelay, holdFrameIn, loopBackToFrame);
  }
  public AnimatingTileMap(PhantomTileMap animationTileMapIn, int startFrameIn, int endFrameIn, float fpsIn)
  {
    // Without a static map, GetWidth and GetHeight return 0 and the non-animating DrawMid draws
    // nothing.
    staticSymbolTileMap = null;
    animationTileMap    = animationTileMapIn;
    staticFrame = 0;

    isAnimating = false;
    currentFrame = startFrameIn;
    lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
    bPaused = false;
    pausedStartTime = PhantomUtil.PhantomGetTimeMS();

    SetPlaybackInfo(startFrameIn, endFrameIn, fpsIn, true, 0.0f, 0, -1);
  }
  public AnimatingTileMap(PhantomTileMap animationTileMapIn, int startFrameIn, int endFrameIn, float fpsIn, bool loops)
  {
    staticSymbolTileMap = null;
    animationTileMap    = animationTileMapIn;
    staticFrame = 0;

    isAnimating = false;
    currentFrame = startFrameIn;
    lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
    bPaused = false;
    pausedStartTime = PhantomUtil.PhantomGetTimeMS();

    SetPlaybackInfo(startFrameIn, endFrameIn, fpsIn, loops, 0.0f, 0, -1);
  }
  public AnimatingTileMap(PhantomTileMap animationTileMapIn, int startFrameIn, int endFrameIn, float fpsIn, bool loops, float fLoopDelay, int holdFrameIn, int loopBackToFrame)
  {
    staticSymbolTileMap = null;
    animationTileMap    = animationTileMapIn;
    staticFrame = 0;

    isAnimating = false;
    currentFrame = startFrameIn;
    lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
    bPaused = false;
    pausedStartTime = PhantomUtil.PhantomGetTimeMS();

    SetPlaybackInfo(startFrameIn, endFrameIn, fpsIn, loops, fLoopDelay, holdFrameIn, loopBackToFrame);
  }
  public void Update()
  {
    if (IsAnimating())
    {
      float currTime = PhantomUtil.PhantomGetTimeMS();
      // The clock advances by whole periods, so a late tick catches up. At 8 fps (125 ms) with 400
      // ms elapsed, three frames pass and the remaining 25 ms carries over. An fps of zero gives
      // an infinite period, so no frame ever passes.
      while (currTime > (lastUpdateTime + (1000.0f / fps)) && IsAnimating())    //In case we are running slow, we can loop more than once per frame.
      {
        lastUpdateTime += (1000.0f / fps);

        if (bPaused)
        {
          // While held, each elapsed period still passes through here, but the frame stays put
          // until loopDelay ms have gone by since the hold began.
          if (PhantomUtil.PhantomGetTimeMS() - pausedStartTime > loopDelay)
          {
            bPaused = false;
            if (loopBackToFrame >= 0)
            {
              currentFrame = loopBackToFrame;
            }
            else
            {
              currentFrame = startFrame;
            }
          }
        }
        else
        {
          currentFrame++;
          if (currentFrame > endFrame)
          {
            if (bLoops)
            {
              // A positive delay takes priority over loopBackToFrame, and the jump to
              // loopBackToFrame happens later, when the hold ends.
              if (loopDelay > 0.0f)
              {
                currentFrame = holdFrame;
                bPaused = true;
                pausedStartTime = PhantomUtil.PhantomGetTimeMS();
              }
              else if (loopBackToFrame >= 0)
              {
                currentFrame = loopBackToFrame;
              }
              else
              {
                currentFrame = startFrame;
              }
            }
            else//doesn't loop
            {
              // Non-looping playback parks on endFrame and clears isAnimating, which also ends the
              // catch-up loop.
              currentFrame = endFrame;
              isAnimating = false;
            }
          }
        }
      }
    }
  }
  public void DrawMid(float xMid, float yMid, int frame, PhantomRect rectModifier, RenderTransform transform)
  {
    if (animationTileMap != null)
    {
      // The explicit frame goes only to the animation map; the static fallback ignores it and uses
      // staticFrame.
      animationTileMap.DrawMid(frame, xMid, yMid, rectModifier, transform);
    }
    else if (staticSymbolTileMap != null)
    {
      staticSymbolTileMap.DrawMid(staticFrame, xMid, yMid, rectModifier, transform);
    }
  }
  public void DrawMid(float xMid, float yMid, bool animating, RenderTransform transform)
  {
    if (animating)
    {
      if (animationTileMap != null)
      {
        animationTileMap.DrawMid(currentFrame, xMid, yMid, transform);
      }
      else if (staticSymbolTileMap != null)
      {
        staticSymbolTileMap.DrawMid(staticFrame, xMid, yMid, transform);
      }
    }
    else
    {
      // When not animating, only the static map is drawn and never a frame of the animation map.
      if (staticSymbolTileMap != null)
      {
        staticSymbolTileMap.DrawMid(staticFrame, xMid, yMid, transform);
      }
    }
  }
  public void DrawMid(PhantomPoint mid, bool animating, RenderTransform transform)
  {
    DrawMid(mid.x, mid.y, animating, transform);
  }
  public void DrawMid(float xMid, float yMid, RenderTransform transform)
  {
    // Uses the object's own playing state, so a finished non-looping animation switches to the
    // static frame.
    DrawMid(xMid, yMid, this.IsAnimating(), transform);
  }
  public void DrawMid(PhantomPoint mid, RenderTransform transform)
  {
    DrawMid(mid.x, mid.y, this.IsAnimating(), transform);
  }
  public void StartAnimating()
  {
    // Without an animation map this does nothing, and the object stays in its non-animating state.
    if (animationTileMap != null)
    {
      isAnimating = true;
      lastUpdateTime = PhantomUtil.PhantomGetTimeMS();
      currentFrame = startFrame;
    }
  }
  public void StopAnimating()
  {
    // Clearing bPaused keeps a later StartAnimating from resuming inside an old hold.
    bPaused = false;
    isAnimating = false;
    currentFrame = startFrame;
  }
  public void SetPlaybackInfo(int startFrameIn, int endFrameIn, float fpsIn, bool loops, float fLoopDelay, int holdFrameIn, int loopBackToFrame)
  {
    // Only playback settings change here. currentFrame and the clock are left as they are, so a
    // running animation carries on from its current frame under the new range.
    startFrame = startFrameIn;
    endFrame = endFrameIn;
    fps = fpsIn;
    bLoops = loops;
    loopDelay = fLoopDelay;
    holdFrame = holdFrameIn;
    this.loopBackToFrame = loopBackToFrame;
  }
  public float GetWidth()
  {
    if (staticSymbolTileMap != null)
    {
      return staticSymbolTileMap.GetDrawWidth();
    }
    return 0.0f;
  }
  public float GetHeight()
  {
    if (staticSymbolTileMap != null)
    {
      return staticSymbolTileMap.GetDrawHeight();
    }
    return 0.0f;
  }
  public bool IsAnimating()
  {
    return isAnimating;
  }
  public int GetCurrentFrame()
  {
    return currentFrame;
  }
  public void SetStaticFrame(int staticFrameIn)
  {
    staticFrame = staticFrameIn;
  }
  public void SetCurrentFrame(int index)
  {
    this.currentFrame = index;
  }
  public void SetLoopFlag(bool bLoops)
  {
    this.bLoops = bLoops;
  }
  public bool Loops()
  {
    return bLoops;
  }
  #endregion
}
