/*
 * Wraps one drawable source (a texture, a tile map, an animating tile map, text, a single particle
 * or a particle system) and animates it through a time-stamped queue of actions. These actions
 * fade, move, scale, rotate, clip, flip, blur, change tiles or text, and start sounds. State is
 * kept twice: base fields hold resting values, and each Update copies them into the current
 * fields, then lets every started action overwrite what it drives with an interpolated value. When
 * an action's time runs out, its final value is written into the base fields and the action leaves
 * the queue, so the result outlasts it. Draw reads only the current fields and the blur trail that
 * Update records, so Update has to run first each frame.
 */
using UnityEngine;

public class PhantomSprite
{
    /// <summary>
    /// Pending and running actions in the order they were queued. Update walks this list front to
    /// back, so when two running actions drive the same value, the later one wins for that frame.
    /// </summary>
    protected PhantomArrayList<PhantomSpriteQueuedAction> m_queuedActions = new PhantomArrayList<PhantomSpriteQueuedAction>();

    protected bool m_bVisible;

    /// <summary>
    /// Tile index drawn for tile-map sources. Running TILE_MAP_ANIMATION and CROSS_FADE actions
    /// overwrite it in Update, and nothing resets it at the start of Update, so the last value
    /// written stays.
    /// </summary>
    protected int m_iCurrentTile;
    /// <summary>
    /// Current centre position, rebuilt from the base position at the start of every Update and
    /// then overwritten by MOVE or SKEWED_PARABOLA actions.
    /// </summary>
    protected float m_iXPos;
    protected float m_iYPos;

    /// <summary>
    /// Resting centre position that Update falls back to. Setters and finished moves write here,
    /// and the Queue overloads without a start position read it at queue time.
    /// </summary>
    protected float m_iBaseXPos;
    protected float m_iBaseYPos;

    /// <summary>
    /// Transform used for drawing this frame. Update replaces it with a fresh copy of the base
    /// transform, so a change made only here lasts until the next Update.
    /// </summary>
    protected RenderTransform m_RenderTransform = new RenderTransform();
    /// <summary>
    /// Resting fade, scale, rotation and flips that persist between frames. Every Set method and
    /// every finished action that should stick writes here.
    /// </summary>
    protected RenderTransform m_BaseRenderTransform = new RenderTransform();

    /// <summary>
    /// Draw size taken from the source at construction. It stays 0 for text and particle sprites,
    /// which makes GetPosition return their centre.
    /// </summary>
    protected float m_fWidth;
    protected float m_fHeight;

    /// <summary>
    /// Set by a running CROSS_FADE action and cleared when it finishes. While set, tile-map drawing
    /// blends m_iStartCrossFadeFrame into m_iEndCrossFadeFrame.
    /// </summary>
    protected bool m_bDoingCrossFade;

    protected int m_iStartCrossFadeFrame;
    protected int m_iEndCrossFadeFrame;
    /// <summary>
    /// Blend weight of the end frame, from 0 to 1; the start frame gets the remainder.
    /// </summary>
    protected float m_fCrossFadePct;

    /// <summary>
    /// Clip amounts as fractions of the source size: x and y trim from the left and top, w and h
    /// from the right and bottom. All zero, as Init sets it, leaves the source unclipped.
    /// </summary>
    protected PhantomRect m_CurrentClipRect = new PhantomRect();

    protected bool m_bStartedBinkPlayback;

    /// <summary>
    /// After construction only one of these sources is non-null, because each constructor clears
    /// them all and then sets its own. Draw and SetPosition test them in a fixed order and use the
    /// first one found.
    /// </summary>
    protected PhantomTexture m_PhantomTexture;
    protected PhantomTileMap m_TileMap;
    protected AnimatingTileMap m_AnimatingSymbol;
    protected PhantomText m_PhantomText;
    protected PhantomParticle m_PhantomParticle;
    protected PhantomParticleSystem m_PhantomParticleSystem;

    /// <summary>
    /// Static blur offset per copy. Draw places blurStepCount copies at multiples of these offsets,
    /// each fainter by blurAlphaStep.
    /// </summary>
    protected float blurXStep;
    protected float blurYStep;
    protected bool blurIsBidirectional;
    protected int blurStepCount;
    protected int blurSkipCount;
    /// <summary>
    /// Counts Updates since the last trail capture. It is compared with blurSkipCount to thin out
    /// how often the motion trail records a position.
    /// </summary>
    protected int blurSkipCounter;
    protected bool bDoingMotionBlur;
    /// <summary>
    /// Alpha lost per blur copy, equal to 1 / (blurStepCount + 1). For 3 steps it is 0.25, so
    /// copies run 1.0, 0.75, 0.5, 0.25.
    /// </summary>
    protected float blurAlphaStep;
    /// <summary>
    /// Recent positions for motion blur, oldest at index 0. Update keeps the length at
    /// blurStepCount by dropping the front entry before pushing a new one.
    /// </summary>
    protected PhantomArrayList<BlurPosition> blurLastPositions = new PhantomArrayList<BlurPosition>();

    /// <summary>
    /// Used for particle-system sprites. When true, the system updates without a position and is
    /// drawn at the sprite position. When false, Update hands it the sprite position and Draw calls
    /// its parameterless Draw.
    /// </summary>
    protected bool m_bAffectParticlePosition;

    /// <summary>
    /// Tile-map sprite starting on tile 0, sized by the map's draw width and height.
    /// </summary>
    public PhantomSprite(PhantomTileMap tileMap)
    {
        // Clearing every source first is what makes the assignment below the only source set.
        nullPointers();

        m_TileMap = tileMap;
        m_fWidth = tileMap.GetDrawWidth();
        m_fHeight = tileMap.GetDrawHeight();

        m_bVisible = true;
        m_iCurrentTile = 0;
        Init();
    }

    public PhantomSprite(PhantomTexture drawable)
    {
        nullPointers();

        m_PhantomTexture = drawable;
        m_fWidth = drawable.GetWidth();
        m_fHeight = drawable.GetHeight();

        m_bVisible = true;

        Init();
    }

    public PhantomSprite(AnimatingTileMap animatingSymbol)
    {
        nullPointers();

        m_AnimatingSymbol = animatingSymbol;
        m_fWidth = m_AnimatingSymbol.GetWidth();
        m_fHeight = m_AnimatingSymbol.GetHeight();

        m_bVisible = true;

        Init();
    }

    /// <summary>
    /// The text sprite builds its own PhantomText from the font; width and height stay 0.
    /// </summary>
    public PhantomSprite(string text, PhantomFont font)
    {
        nullPointers();

        m_PhantomText = new PhantomText(font);
        m_PhantomText.SetText(text);

        m_bVisible = true;

        Init();
    }

    public PhantomSprite(PhantomParticle pParticleSystem)
    {
        nullPointers();

        m_PhantomParticle = pParticleSystem;

        m_bVisible = true;

        Init();
    }

    /// <summary>
    /// This overload leaves m_bAffectParticlePosition false, so Update passes the sprite position
    /// to the system.
    /// </summary>
    public PhantomSprite(PhantomParticleSystem pPhantomParticleSystem)
    {
        nullPointers();

        m_PhantomParticleSystem = pPhantomParticleSystem;
        m_bAffectParticlePosition = false;

        m_bVisible = true;

        Init();
    }

    public PhantomSprite(PhantomParticleSystem pPhantomParticleSystem, bool affectParticlePosition)
    {
        nullPointers();

        m_PhantomParticleSystem = pPhantomParticleSystem;
        m_bAffectParticlePosition = affectParticlePosition;

        m_bVisible = true;

        Init();
    }

    /// <summary>
    /// Clears every source reference. Constructors call it before setting their own source, which
    /// keeps the first-non-null checks elsewhere unambiguous.
    /// </summary>
    public void nullPointers()
    {
        m_PhantomTexture = null;
        m_TileMap = null;
        m_AnimatingSymbol = null;
        m_PhantomText = null;
        m_PhantomParticle = null;
        m_PhantomParticleSystem = null;
    }

    /// <summary>
    /// Turns cross fade, clipping and all blur state off. The action queue, position and transforms
    /// are left untouched, so this is not a full reset. Every constructor calls it after assigning
    /// the source.
    /// </summary>
    public void Init()
    {
        m_bDoingCrossFade = false;
        // A zero rect leaves the source unclipped, since DrawAtPosition scales its size by 1 - (0
        // + 0) = 1.
        m_CurrentClipRect.Init(0.0f, 0.0f, 0.0f, 0.0f);

        m_bStartedBinkPlayback = false;

        blurXStep = 0.0f;
        blurYStep = 0.0f;
        blurIsBidirectional = false;
        blurStepCount = 0;
        blurSkipCount = 0;
        // Emptying the list keeps trail positions from an earlier motion blur from being drawn
        // after a reset.
        blurLastPositions.Clear();
        bDoingMotionBlur = false;
        blurAlphaStep = 0.0f;
        blurSkipCounter = 0;
    }

    /// <summary>
    /// Only Draw reads this flag; Update still runs actions and child updates on a hidden sprite.
    /// </summary>
    public void SetVisible(bool bVis)
    {
        m_bVisible = bVis;
    }


    //returns the position of the upper left corner
    public PhantomPoint GetPosition()
    {
        // Uses the size stored at construction, so for text and particle sprites (size 0) this
        // equals GetMidPosition.
        return new PhantomPoint(m_iXPos - m_fWidth / 2.0f, m_iYPos - m_fHeight / 2.0f);
    }

    //returns the position of the middle of the sprite
    public PhantomPoint GetMidPosition()
    {
        return new PhantomPoint(m_iXPos, m_iYPos);
    }

    public float GetFadeLevel()
    {
        // Reads the current transform, so during a running FADE this returns the alpha
        // interpolated by the last Update, not the base value.
        return m_RenderTransform.color.a;
    }

    public float GetRotation()
    {
        return m_RenderTransform.rotate;
    }

    public float GetScale()
    {
        return m_RenderTransform.globalScale;
    }

    public int GetCurrentTile()
    {
        return m_iCurrentTile;
    }

    public bool GetVisible()
    {
        return m_bVisible;
    }

    public bool GetHorizontalFlip()
    {
        return m_RenderTransform.horizFlip;
    }

    //sets the position of the middle of the sprite
    public void SetMidPosition(float x, float y)
    {
        // Writing both base and current makes the move show in a Draw before the next Update. A
        // running MOVE action still overrides the current position on that Update.
        m_iBaseXPos = x;
        m_iBaseYPos = y;

        m_iXPos = m_iBaseXPos;
        m_iYPos = m_iBaseYPos;

        // The single-particle source is moved at once; the other sources pick up the position
        // during Update or Draw.
        if (m_PhantomParticle != null)
        {
            m_PhantomParticle.SetMidPosition(m_iBaseXPos, m_iBaseYPos);
        }
    }

    //sets the position of the middle of the sprite
    public void SetMidPosition(PhantomPoint v)
    {
        SetMidPosition(v.x, v.y);
    }

    //sets the upper left corner position of the sprite
    public void SetPosition(float x, float y)
    {
        // Converts a top-left corner to the stored centre by adding half the source's size. For a
        // 64 by 32 texture, SetPosition(10, 10) stores a centre of (42, 26). Text and particle
        // sprites store the given point unchanged as the centre.
        if (m_PhantomTexture != null)
        {
            m_iBaseXPos = x + m_PhantomTexture.GetWidth() / 2.0f;
            m_iBaseYPos = y + m_PhantomTexture.GetHeight() / 2.0f;
        }
        else if (m_TileMap != null)
        {
            m_iBaseXPos = x + m_TileMap.GetDrawWidth() / 2.0f;
            m_iBaseYPos = y + m_TileMap.GetDrawHeight() / 2.0f;
        }
        else if (m_AnimatingSymbol != null)
        {
            m_iBaseXPos = x + m_AnimatingSymbol.GetWidth() / 2.0f;
            m_iBaseYPos = y + m_AnimatingSymbol.GetHeight() / 2.0f;
        }
        else
        {
            m_iBaseXPos = x;
            m_iBaseYPos = y;
        }

        m_iXPos = m_iBaseXPos;
        m_iYPos = m_iBaseYPos;
    }

    public void SetCurrentTile(int tile)
    {
        // The animating tile map keeps its own frame, and Draw prefers that frame over
        // m_iCurrentTile.
        if (m_AnimatingSymbol != null)
        {
            m_AnimatingSymbol.SetCurrentFrame(tile);
        }

        // A queued TILE_MAP_ANIMATION or CROSS_FADE overwrites this on the next Update, so the
        // value holds only while neither runs.
        m_iCurrentTile = tile;
    }

    public void SetText(string text)
    {
        // Has no effect on sprites that were not built from text.
        if (m_PhantomText != null)
        {
            m_PhantomText.SetText(text);
        }
    }

    public void SetTextColor(PhantomColor c)
    {
        if (m_PhantomText != null)
        {
            m_PhantomText.SetColor(c);
        }
    }

    /// <summary>
    /// iValue is a bit mask. Each set bit calls its aligner in the order left, centre, right, then
    /// top, middle, bottom, so when conflicting bits are both set, the later one in that order is
    /// applied last.
    /// </summary>
    public void SetTextOrientation(int iValue)
    {
        if (m_PhantomText != null)
        {
            if ((iValue & PhantomText.PHANTOM_TEXT_ALIGN_LEFT) != 0)
            {
                m_PhantomText.SetLeftAligned();
            }

            if ((iValue & PhantomText.PHANTOM_TEXT_ALIGN_CENTER) != 0)
            {
                m_PhantomText.SetCenterAligned();
            }

            if ((iValue & PhantomText.PHANTOM_TEXT_ALIGN_RIGHT) != 0)
            {
                m_PhantomText.SetRightAligned();
            }

            if ((iValue & PhantomText.PHANTOM_TEXT_ALIGN_TOP) != 0)
            {
                m_PhantomText.SetTopAligned();
            }

            if ((iValue & PhantomText.PHANTOM_TEXT_ALIGN_MIDDLE) != 0)
            {
                m_PhantomText.SetMiddleAligned();
            }

            if ((iValue & PhantomText.PHANTOM_TEXT_ALIGN_BOTTOM) != 0)
            {
                m_PhantomText.SetBottomAligned();
            }
        }
    }

    public void SetHorizontalFlip(bool bFlip)
    {
        // Written to both transforms so the flip shows at once and survives the copy at the start
        // of the next Update.
        m_BaseRenderTransform.horizFlip = bFlip;

        m_RenderTransform.horizFlip = m_BaseRenderTransform.horizFlip;
    }

    /// <summary>
    /// Per-frame step: rebuilds the current state from base, applies every started action, retires
    /// finished ones, updates the source, and records the motion-blur trail.
    /// </summary>
    public void Update()
    {
        PhantomSpriteQueuedAction action;

        // Starting from a copy of the base each frame means an action's effect lasts only while it
        // keeps writing it. Without this copy, a value would keep the last interpolated amount
        // after its action ended.
        m_RenderTransform = m_BaseRenderTransform.Copy();

        m_iXPos = m_iBaseXPos;
        m_iYPos = m_iBaseYPos;

        for(int index = 0; index < m_queuedActions.Size(); index++)
        {
            action = m_queuedActions[index];

            bool bSavingAction = false;

            // Actions whose start time is still ahead are skipped untouched. They stay in the
            // queue and keep ActionsQueueEmpty false.
            if (PhantomUtil.PhantomGetTimeMS() >= action.startTime)
            {
                // Progress through the action, measured on the same clock as startTime and
                // duration. For example, start 1000, duration 500 and a current time of 1250 give
                // 0.5.
                float fPct = (PhantomUtil.PhantomGetTimeMS() - action.startTime) / action.duration;

                // Clamped to 0..1 so a late frame lands exactly on the end value instead of
                // overshooting it.
                fPct = Mathf.Min(Mathf.Max(fPct, 0.0f), 1.0f);

                if (action.interpolateBackwards)
                {
                    // The reversal happens before the curve, so a backwards EXPONENTIAL action
                    // applies the curve to 1 - t.
                    fPct = 1.0f - fPct;
                }

                // Curve types other than these two leave fPct linear.
                switch (action.interpolationType)
                {
                    case PhantomSpriteInterpolationCurveTypes.EXPONENTIAL:
                        // A non-positive exponent is replaced by 1 on the action itself, so this
                        // frame and every later one use linear progress.
                        if (action.interpParam1 <= 0.0f)
                        {
                            action.interpParam1 = 1.0f;
                        }
                        else if (action.interpParam1 != 1.0f)
                        {
                            // An exponent above 1 starts slow and speeds up. With exponent 2,
                            // progress 0.5 becomes 0.25.
                            fPct = Mathf.Pow(fPct, action.interpParam1);
                        }
                        break;
                    case PhantomSpriteInterpolationCurveTypes.SWAPPED_EXPONENTIAL:
                        if (action.interpParam1 <= 0.0f)
                        {
                            action.interpParam1 = 1.0f;
                        }
                        else if (action.interpParam1 != 1.0f)
                        {
                            // Mirror of EXPONENTIAL, starting fast and slowing down. With exponent
                            // 2, progress 0.5 becomes 1 - 0.5^2 = 0.75.
                            fPct = 1.0f - Mathf.Pow(1.0f - fPct, action.interpParam1);
                        }
                        break;
                } //end switch( action.interpolationType )

                // These cases write only the current state; the base changes when the action
                // completes, below. Flips are the exception and write the base at once.
                switch (action.actionType)
                {
                    case PhantomSpriteQueuedActionTypes.FADE:
                        // Linear blend from startPct to endPct. A FADE from 1 to 0 at progress
                        // 0.25 gives alpha 0.75. SCALE, SCALE_X, SCALE_Y and ROTATE below use the
                        // same formula.
                        m_RenderTransform.color.a = action.startPct + (action.endPct - action.startPct) * fPct;
                        break;
                    case PhantomSpriteQueuedActionTypes.MOVE:
                        m_iXPos = (action.startPos.x + (action.endPos.x - action.startPos.x) * fPct);
                        m_iYPos = (action.startPos.y + (action.endPos.y - action.startPos.y) * fPct);
                        break;
                    case PhantomSpriteQueuedActionTypes.TILE_MAP_ANIMATION:
                        //handle looping
                        if (action.framesInOneLoop > 0)
                        {
                            // Looping wraps the frame count into a window of framesInOneLoop
                            // frames that starts at loopFrameOffset. For example, maxTileMapFrames
                            // 10, startFrame 2, offset 2, loop 4 and progress 0.5 give (5 + 2 - 2)
                            // % 4 + 2 = 3. The int cast truncates.
                            m_iCurrentTile = (int)(((action.maxTileMapFrames * fPct) + action.startFrame - action.loopFrameOffset) % action.framesInOneLoop + action.loopFrameOffset);
                        }
                        else
                        {
                            // Without looping, frames advance linearly from startFrame and are
                            // truncated. Ten frames from tile 3 at progress 0.55 give (int)8.5 =
                            // 8.
                            m_iCurrentTile = (int)((action.maxTileMapFrames * fPct) + action.startFrame);
                        }
                        break;
                    case PhantomSpriteQueuedActionTypes.SET_VISIBLE:
                        // One-shot cases such as this one, START_ANIMATION, STOP_ANIMATION and the
                        // sound cases run on every Update from the start time up to and including
                        // the first Update at or past startTime + duration.
                        SetVisible(action.bVis);
                        break;
                    case PhantomSpriteQueuedActionTypes.CROSS_FADE:
                        // Cross-fade state lives in sprite fields rather than the transform, so
                        // the copy at the top of Update does not reset it. It is switched off only
                        // when the action finishes.
                        m_fCrossFadePct = fPct;
                        m_bDoingCrossFade = true;
                        m_iStartCrossFadeFrame = action.startFrame;
                        m_iEndCrossFadeFrame = action.endFrame;
                        break;
                    case PhantomSpriteQueuedActionTypes.SCALE:
                        m_RenderTransform.globalScale = action.startPct + (action.endPct - action.startPct) * fPct;
                        break;
                    case PhantomSpriteQueuedActionTypes.SCALE_X:
                        m_RenderTransform.xScale = action.startPct + (action.endPct - action.startPct) * fPct;
                        break;
                    case PhantomSpriteQueuedActionTypes.SCALE_Y:
                        m_RenderTransform.yScale = action.startPct + (action.endPct - action.startPct) * fPct;
                        break;
                    case PhantomSpriteQueuedActionTypes.ROTATE:
                        m_RenderTransform.rotate = action.startPct + (action.endPct - action.startPct) * fPct;
                        break;
                    case PhantomSpriteQueuedActionTypes.ANIMATED_CLIP:
                        // Each edge of the clip rect is interpolated separately between the start
                        // and end rects.
                        float animatedX = action.startRect.x + (action.endRect.x - action.startRect.x) * fPct;
                        float animatedY = action.startRect.y + (action.endRect.y - action.startRect.y) * fPct;
                        float animatedW = action.startRect.w + (action.endRect.w - action.startRect.w) * fPct;
                        float animatedH = action.startRect.h + (action.endRect.h - action.startRect.h) * fPct;

                        //make positioning work if you've gone full width or height
                        if (animatedX + animatedW >= 1.0f)
                        {
                            animatedX = 1.0f;
                            animatedW = 0.0f;
                        }

                        // Same rule for height. With a kept height of 0, DrawAtPosition skips a
                        // texture source entirely.
                        if (animatedY + animatedH >= 1.0f)
                        {
                            animatedY = 1.0f;
                            animatedH = 0.0f;
                        }

                        // Held in a sprite field that Update does not rebuild, so the last clip
                        // stays after the action is gone.
                        m_CurrentClipRect = new PhantomRect(animatedX, animatedY, animatedW, animatedH);
                        break;
                    case PhantomSpriteQueuedActionTypes.START_ANIMATION:
                        // Starts whichever animated sources this sprite holds; for texture,
                        // tile-map and text sprites nothing happens.
                        if (m_AnimatingSymbol != null)
                        {
                            m_AnimatingSymbol.StartAnimating();
                        }
                        if (m_PhantomParticle != null)
                        {
                            m_PhantomParticle.Play();
                        }
                        if (m_PhantomParticleSystem != null)
                        {
                            m_PhantomParticleSystem.Start();
                        }
                        break;
                    case PhantomSpriteQueuedActionTypes.STOP_ANIMATION:
                        if (m_AnimatingSymbol != null)
                        {
                            m_AnimatingSymbol.StopAnimating();
                        }
                        if (m_PhantomParticle != null)
                        {
                            m_PhantomParticle.Stop();
                        }
                        if (m_PhantomParticleSystem != null)
                        {
                            m_PhantomParticleSystem.Stop();
                        }
                        break;
                    case PhantomSpriteQueuedActionTypes.HORIZONTAL_FLIP:
                        // Flips go into the base at once, so they persist before the action's end
                        // time. The completion switch below has no case for them.
                        m_BaseRenderTransform.horizFlip = action.bFlip;
                        m_RenderTransform.horizFlip = m_BaseRenderTransform.horizFlip;
                        break;
                    case PhantomSpriteQueuedActionTypes.VERTICAL_FLIP:
                        m_BaseRenderTransform.vertFlip = action.bFlip;
                        m_RenderTransform.vertFlip = m_BaseRenderTransform.vertFlip;
                        break;
                    case PhantomSpriteQueuedActionTypes.SKEWED_PARABOLA:
                        m_iXPos = (action.startPos.x + (action.endPos.x - action.startPos.x) * fPct);
                        // x moves linearly, while y comes from PhantomUtil.SkewedParabola, given
                        // both end heights, parabolaHeight and the progress.
                        m_iYPos = PhantomUtil.SkewedParabola(action.startPos.y, action.endPos.y, action.parabolaHeight, fPct);
                        break;
                    case PhantomSpriteQueuedActionTypes.MOTION_BLUR:
                        // Each Update this action runs clears the trail and refills it with
                        // blurStepCount default entries. Motion blur is always one-directional.
                        this.blurStepCount = action.blurStepCount;
                        this.blurSkipCount = action.blurSkipCount;
                        this.bDoingMotionBlur = true;
                        this.blurAlphaStep = 1.0f / (this.blurStepCount + 1);
                        
                        this.blurIsBidirectional = false;
                        this.blurLastPositions.Clear();
                        for (int i = 0; i < blurStepCount; ++i)
                        {
                            blurLastPositions.PushBack(new BlurPosition());
                        }
                        break;
                    case PhantomSpriteQueuedActionTypes.STATIC_BLUR:
                        // Static blur switches motion blur off. With a step count of 0, as
                        // QueueStopBlur passes, Draw falls back to a single plain draw.
                        this.blurXStep = action.blurXStep;
                        this.blurYStep = action.blurYStep;
                        this.blurStepCount = action.blurStepCount;
                        this.blurIsBidirectional = action.blurIsBidirectional;
                        this.blurAlphaStep = 1.0f / (this.blurStepCount + 1);

                        this.bDoingMotionBlur = false;
                        break;
                    case PhantomSpriteQueuedActionTypes.PLAY_SOUND:
                        // The sample is started on each Update this action runs, so the action's
                        // time span decides how many times Loop or Play is called.
                        if (action.bLoopSample)
                        {
                            action.sample.Loop();
                        }
                        else
                        {
                            action.sample.Play();
                        }
                        break;
                    case PhantomSpriteQueuedActionTypes.FADE_IN_SOUND:
                        if (action.bLoopSample)
                        {
                            // The flag passed to SetFadeIn is chosen by bLoopSample, and the fade
                            // length and target volume come from the action.
                            action.sample.SetFadeIn(action.sampleFadeDuration, action.endSampleVolume, PhantomSample.PS_AUTO_LOOP);
                        }
                        else
                        {
                            action.sample.SetFadeIn(action.sampleFadeDuration, action.endSampleVolume, PhantomSample.PS_AUTO_PLAY);
                        }
                        break;
                    case PhantomSpriteQueuedActionTypes.FADE_OUT_SOUND:
                        // Fades toward PHANTOM_SAMPLE_DEFAULT_VOLUME, passing PS_PAUSE_AFTER_FADE
                        // or PS_STOP_AFTER_FADE according to bPauseSampleAfterFade.
                        if (action.bPauseSampleAfterFade)
                        {
                            action.sample.SetFadeOut(action.sampleFadeDuration, PhantomSample.PHANTOM_SAMPLE_DEFAULT_VOLUME, PhantomSample.PS_PAUSE_AFTER_FADE);
                        }
                        else
                        {
                            action.sample.SetFadeOut(action.sampleFadeDuration, PhantomSample.PHANTOM_SAMPLE_DEFAULT_VOLUME, PhantomSample.PS_STOP_AFTER_FADE);
                        }
                        break;
                    case PhantomSpriteQueuedActionTypes.CHANGE_TEXT:
                        if (m_PhantomText != null)
                        {
                            // Has no effect on sprites that were not built from text.
                            m_PhantomText.SetText(action.newText);
                        }
                        break;
                    default:
                        break;
                }

                
                // On the Update where the end time has passed, exact end values are written into
                // the base so they persist after the action is removed.
                if (PhantomUtil.PhantomGetTimeMS() >= action.startTime + action.duration)
                {
                    switch (action.actionType)
                    {
                        case PhantomSpriteQueuedActionTypes.FADE:
                            // Committing alpha to the base keeps endPct on later Updates instead
                            // of reverting to the level before the fade.
                            m_BaseRenderTransform.color.a = action.endPct;
                            m_RenderTransform.color.a = m_BaseRenderTransform.color.a;
                            break;
                        case PhantomSpriteQueuedActionTypes.MOVE:
                            m_iBaseXPos = action.endPos.x;
                            m_iBaseYPos = action.endPos.y;

                            m_iXPos = m_iBaseXPos;
                            m_iYPos = m_iBaseYPos;
                            break;
                        case PhantomSpriteQueuedActionTypes.CROSS_FADE:
                            // A finished cross fade sets the base alpha to 1, replacing any
                            // earlier fade level, and leaves the end frame showing.
                            m_BaseRenderTransform.color.a = 1.0f;
                            m_RenderTransform.color.a = m_BaseRenderTransform.color.a;

                            m_iCurrentTile = action.endFrame;
                            m_bDoingCrossFade = false;
                            break;
                        case PhantomSpriteQueuedActionTypes.SCALE:
                            // SCALE, SCALE_X, SCALE_Y and ROTATE commit endPct to the base the
                            // same way FADE does.
                            m_BaseRenderTransform.globalScale = action.endPct;
                            m_RenderTransform.globalScale = m_BaseRenderTransform.globalScale;
                            break;
                        case PhantomSpriteQueuedActionTypes.SCALE_X:
                            m_BaseRenderTransform.xScale = action.endPct;
                            m_RenderTransform.xScale = m_BaseRenderTransform.xScale;
                            break;
                        case PhantomSpriteQueuedActionTypes.SCALE_Y:
                            m_BaseRenderTransform.yScale = action.endPct;
                            m_RenderTransform.yScale = m_BaseRenderTransform.yScale;
                            break;
                        case PhantomSpriteQueuedActionTypes.ROTATE:
                            m_BaseRenderTransform.rotate = action.endPct;
                            m_RenderTransform.rotate = m_BaseRenderTransform.rotate;
                            break;
                        case PhantomSpriteQueuedActionTypes.ANIMATED_CLIP:
                            // endRect is stored as given, without the full-width clamp applied
                            // during interpolation.
                            m_CurrentClipRect = action.endRect;
                            break;
                        case PhantomSpriteQueuedActionTypes.SKEWED_PARABOLA:
                            m_iBaseXPos = action.endPos.x;
                            m_iBaseYPos = action.endPos.y;

                            m_iXPos = m_iBaseXPos;
                            m_iYPos = m_iBaseYPos;
                            break;
                        case PhantomSpriteQueuedActionTypes.TILE_MAP_ANIMATION:
                            //set the last tile to the final value;
                            m_iCurrentTile = action.endFrame;
                            // A backwards animation ends on startFrame, matching its progress
                            // running down to 0.
                            if (action.interpolateBackwards)
                            {
                                m_iCurrentTile = action.startFrame;
                            }

                            break;
                    }

                    if (!bSavingAction)
                    {
                        // Removal shifts later actions down one slot. The decrement makes the loop
                        // revisit this index so the next action is not skipped.
                        m_queuedActions.RemoveAt(index);
                        --index;
                    }
                }
            }
        }

        //update the animating tile map
        if (m_AnimatingSymbol != null)
        {
            // Runs after the actions, so a START_ANIMATION or STOP_ANIMATION applied this frame
            // takes effect in the same Update.
            m_AnimatingSymbol.Update();
        }

        //update the text
        if (m_PhantomText != null)
        {
            // Text is positioned here rather than in Draw. DrawAtPosition gives text only a
            // transform, so blur copies of a text sprite all land on this anchor.
            m_PhantomText.SetAnchorPosition(m_iXPos, m_iYPos);
            m_PhantomText.Update();
        }

        //update the particles
        if (m_PhantomParticle != null)
        {
            m_PhantomParticle.SetMidPosition(m_iXPos, m_iYPos);
            m_PhantomParticle.Update();
        }

        //update the particle system
        if (m_PhantomParticleSystem != null)
        {
            // When the flag is set the system gets no position here; it is placed at draw time
            // instead.
            if (m_bAffectParticlePosition)
            {
                m_PhantomParticleSystem.Update();
            }
            else
            {
                m_PhantomParticleSystem.Update(m_iXPos, m_iYPos);
            }
        }

        //update the motion blur
        if (bDoingMotionBlur && blurStepCount > 0)
        {
            // A position is captured once every blurSkipCount + 1 Updates. With skipCount 2, the
            // counter goes 0, 1, 2, captures on the third Update and resets. With skipCount 0,
            // every Update captures.
            if (blurSkipCounter >= blurSkipCount)
            {
                if (blurLastPositions.Size() > 0)
                {
                    // Dropping the oldest entry before adding one keeps the trail at the length
                    // MOTION_BLUR gave it.
                    blurLastPositions.RemoveAt(0);
                }

                // The recorded frame is the one Draw would use: the animating map's own frame when
                // there is one, otherwise m_iCurrentTile.
                if (m_AnimatingSymbol != null)
                {
                    blurLastPositions.PushBack(new BlurPosition(new PhantomPoint(m_iXPos, m_iYPos), m_RenderTransform, m_AnimatingSymbol.GetCurrentFrame(), m_iStartCrossFadeFrame, m_iEndCrossFadeFrame));
                }
                else
                {
                    blurLastPositions.PushBack(new BlurPosition(new PhantomPoint(m_iXPos, m_iYPos), m_RenderTransform, this.m_iCurrentTile, m_iStartCrossFadeFrame, m_iEndCrossFadeFrame));
                }

                blurSkipCounter = 0;
            }
            else
            {
                ++blurSkipCounter;
            }
        }
    }

    /// <summary>
    /// Draws the sprite from the current fields set by the last Update. Nothing is drawn when the
    /// sprite is hidden or its current alpha is zero or below, and that also hides every blur copy.
    /// </summary>
    public void Draw()
    {
        if (!m_bVisible || m_RenderTransform.color.a <= 0)
        {
            return;
        }
        int tile = m_iCurrentTile;


        if (m_AnimatingSymbol != null)
        {
            // Same tile choice as the trail capture in Update, so live and trailed copies agree.
            tile = m_AnimatingSymbol.GetCurrentFrame();
        }

        // With motion blur, the trail is drawn oldest first, then the live sprite at full strength
        // on top.
        if (this.bDoingMotionBlur && this.blurStepCount > 0)
        {
            for (int index = 0; index < blurLastPositions.Size(); ++index)
            {
                // Entries whose draw flag is false are skipped.
                if (blurLastPositions[index].draw)
                {
                    // Alpha falls with age. With 3 entries and step 0.25, indexes 0, 1 and 2 get
                    // 0.5, 0.75 and 1.0, so the newest trail entry is as strong as the live
                    // sprite.
                    DrawAtPosition(blurLastPositions[index].coord.x,
                                   blurLastPositions[index].coord.y,
                                   1.0f - this.blurAlphaStep * (blurLastPositions.Size() - (index + 1)),
                                   blurLastPositions[index].tile,
                                   blurLastPositions[index].startTile,
                                   blurLastPositions[index].endTile,
                                   blurLastPositions[index].trans);
                }
            }

            DrawAtPosition(m_iXPos, m_iYPos, 1.0f, tile, m_iStartCrossFadeFrame, m_iEndCrossFadeFrame, m_RenderTransform);
        }
        else
        {
            // Static blur needs both a step count and a nonzero offset; otherwise the sprite gets
            // one plain draw.
            if (blurStepCount > 0 && (blurXStep != 0.0f || blurYStep != 0.0f))
            {
                if (blurIsBidirectional)
                {
                    // Copies on the negative side go farthest and faintest first. With 3 steps and
                    // step 0.25, the alphas are 0.25, 0.5 and 0.75.
                    for (int i = blurStepCount; i > 0; --i)
                    {
                        DrawAtPosition(m_iXPos - blurXStep * i, m_iYPos - blurYStep * i, 1.0f - blurAlphaStep * i, tile, m_iStartCrossFadeFrame, m_iEndCrossFadeFrame, m_RenderTransform);
                    }
                }

                // The positive side runs down to i = 0, which is the sprite itself at full alpha,
                // so it is drawn last on top of every copy.
                for(int i = blurStepCount; i >= 0; --i)
                {
                    DrawAtPosition(m_iXPos + blurXStep * i, m_iYPos + blurYStep * i, 1.0f - blurAlphaStep * i, tile, m_iStartCrossFadeFrame, m_iEndCrossFadeFrame, m_RenderTransform);
                }
            }
            else
            {
                DrawAtPosition(m_iXPos, m_iYPos, 1.0f, tile, m_iStartCrossFadeFrame, m_iEndCrossFadeFrame, m_RenderTransform);
            }
        }
    }

    /// <summary>
    /// Draws one copy of the source centred at (x, y), with the given transform's alpha multiplied
    /// by alphaMod. The copy is skipped when that product is zero or below.
    /// </summary>
    public void DrawAtPosition(float x, float y, float alphaMod, int tile, int startTile, int endTile, RenderTransform trans)
    {
        if(trans.color.a * alphaMod <= 0)
        {
            return;
        }

        // The transform is copied so the caller's one, either m_RenderTransform or a trail entry,
        // keeps its own alpha.
        RenderTransform tempTransform = trans.Copy();
        tempTransform.color.a *= alphaMod;

        if (m_PhantomTexture != null)
        {
            // The place rect is centred on (x, y) at the texture's size.
            PhantomRect placeRect = new PhantomRect(x - m_PhantomTexture.GetWidth() / 2.0f,
                                                    y - m_PhantomTexture.GetHeight() / 2.0f,
                                                    m_PhantomTexture.GetWidth(),
                                                    m_PhantomTexture.GetHeight());

            // Built field by field so the clip adjustments below leave the texture's own uvRect
            // unchanged.
            PhantomRect uvRect = new PhantomRect(m_PhantomTexture.uvRect.x,
                                                 m_PhantomTexture.uvRect.y,
                                                 m_PhantomTexture.uvRect.w,
                                                 m_PhantomTexture.uvRect.h);

            // Clipping works in fractions. A 100-wide texture with clip x 0.25 and w 0.25 moves
            // right by 25 and keeps 100 * (1 - 0.5) = 50 of its width. The UV rect is trimmed by
            // the same fractions of its own size, so the image is cut rather than stretched.
            placeRect.x += m_CurrentClipRect.x * m_PhantomTexture.GetWidth();
            placeRect.y += m_CurrentClipRect.y * m_PhantomTexture.GetHeight();
            placeRect.w *= (1.0f - (m_CurrentClipRect.x + m_CurrentClipRect.w));
            placeRect.h *= (1.0f - (m_CurrentClipRect.y + m_CurrentClipRect.h));

            uvRect.x += m_CurrentClipRect.x * m_PhantomTexture.uvRect.w;
            uvRect.y += m_CurrentClipRect.y * m_PhantomTexture.uvRect.h;
            uvRect.w *= (1.0f - (m_CurrentClipRect.x + m_CurrentClipRect.w));
            uvRect.h *= (1.0f - (m_CurrentClipRect.y + m_CurrentClipRect.h));

            // A fully clipped height, as ANIMATED_CLIP produces, skips the draw.
            if (placeRect.h > 0.0f && uvRect.h > 0.0f)
            {
                m_PhantomTexture.Draw(placeRect, uvRect, tempTransform);
            }
        }
        else if (m_TileMap != null)
        {
            // A cross fade draws both frames at the same spot: the start frame at (1 - pct) of the
            // alpha and the end frame at pct. For example, pct 0.25 with alpha 0.8 gives 0.6 and
            // 0.2. The tile argument is ignored while the fade runs.
            if (m_bDoingCrossFade)
            {
                float originalAlpha = tempTransform.color.a;

                tempTransform.color.a = (1.0f - m_fCrossFadePct) * originalAlpha;
                m_TileMap.DrawMid(startTile, x, y, m_CurrentClipRect, tempTransform);

                tempTransform.color.a = m_fCrossFadePct * originalAlpha;
                m_TileMap.DrawMid(endTile, x, y, m_CurrentClipRect, tempTransform);

                tempTransform.color.a = originalAlpha;
            }
            else
            {
                m_TileMap.DrawMid(tile, x, y, m_CurrentClipRect, tempTransform);
            }
        }
        else if (m_AnimatingSymbol != null)
        {
            // The clip rect is passed through for the animating map to apply itself.
            m_AnimatingSymbol.DrawMid(x, y, tile, m_CurrentClipRect, tempTransform);
        }
        else if (m_PhantomText != null)
        {
            // x and y go unused for text; its position comes from the anchor set in Update.
            m_PhantomText.Draw(tempTransform);
        }
        else if (m_PhantomParticleSystem != null)
        {
            // Mirrors Update: a system that gets no position in Update gets it here.
            if (m_bAffectParticlePosition)
            {
                m_PhantomParticleSystem.Draw(x, y);
            }
            else
            {
                m_PhantomParticleSystem.Draw();
            }
        }
    }

    public void SetScale(float fScale)
    {
        // Like the other Set methods, this writes base and current together. A running SCALE
        // action replaces the current value on the next Update, and when it finishes it commits
        // endPct to the base.
        m_BaseRenderTransform.globalScale = fScale;

        m_RenderTransform.globalScale = m_BaseRenderTransform.globalScale;
    }

    public void SetXScale(float fScale)
    {
        m_BaseRenderTransform.xScale = fScale;

        m_RenderTransform.xScale = m_BaseRenderTransform.xScale;
    }

    public void SetYScale(float fScale)
    {
        m_BaseRenderTransform.yScale = fScale;

        m_RenderTransform.yScale = m_BaseRenderTransform.yScale;
    }

    //setting the fade level overwrites the fade queue level
    public void SetFadeLevel(float level)
    {
        // A running FADE still replaces the current alpha on the next Update and commits its
        // endPct to the base when it finishes, so a level set during a fade does not last.
        m_BaseRenderTransform.color.a = level;
        m_RenderTransform.color.a = m_BaseRenderTransform.color.a;
    }

    public void SetRotation(float rotation)
    {
        m_BaseRenderTransform.rotate = rotation;
        m_RenderTransform.rotate = m_BaseRenderTransform.rotate;
    }

    /// <summary>
    /// startTime is an absolute time on the PhantomGetTimeMS clock, not a delay, since Update
    /// compares the two directly.
    /// </summary>
    public void QueueFade(float startTime, float startFade, float endFade, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitFadeAction(startTime, duration, startFade, endFade);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// The start alpha is the base alpha at queue time, not at startTime. Queuing this right after
    /// another fade therefore starts from the level before that fade.
    /// </summary>
    public void QueueFade(float startTime, float endFade, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitFadeAction(startTime, duration, m_BaseRenderTransform.color.a, endFade);

        m_queuedActions.Add(act);
    }

    public void QueueScale(float startTime, float startScale, float endScale, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitScaleAction(startTime, duration, startScale, endScale);

        m_queuedActions.Add(act);
    }

    public void QueueXScale(float startTime, float startScale, float endScale, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitXScaleAction(startTime, duration, startScale, endScale);

        m_queuedActions.Add(act);
    }

    public void QueueYScale(float startTime, float startScale, float endScale, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitYScaleAction(startTime, duration, startScale, endScale);

        m_queuedActions.Add(act);
    }

    public void QueueMove(float startTime, PhantomPoint startPos, PhantomPoint endPos, float duration)
    {
        // The overloads without a curve pass NONE, which Update treats as linear.
        QueueMove(startTime, startPos, endPos, duration, PhantomSpriteInterpolationCurveTypes.NONE, 0.0f, 0.0f);
    }

    public void QueueMove(float startTime, PhantomPoint startPos, PhantomPoint endPos, float duration, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1, float interpParam2)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitMoveAction(startTime, duration, startPos, endPos, interpolationType, interpParam1, interpParam2);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// Starts from the base position at queue time. Two of these queued back to back both start
    /// from that point, not from where the first move ends.
    /// </summary>
    public void QueueMove(float startTime, PhantomPoint endPos, float duration)
    {
        QueueMove(startTime, endPos, duration, PhantomSpriteInterpolationCurveTypes.NONE, 0.0f, 0.0f);
    }

    public void QueueMove(float startTime, PhantomPoint endPos, float duration, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1, float interpParam2)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitMoveAction(startTime, duration, new PhantomPoint(m_iBaseXPos, m_iBaseYPos), endPos, interpolationType, interpParam1, interpParam2);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// The speed overloads derive the duration from ComputeTravelTime and return it, so callers can
    /// set the next action's startTime.
    /// </summary>
    public float QueueMoveAtSpeed(float startTime, PhantomPoint startPos, PhantomPoint endPos, float screenPctPerSecond)
    {
        return QueueMoveAtSpeed(startTime, startPos, endPos, screenPctPerSecond, PhantomSpriteInterpolationCurveTypes.NONE, 0.0f, 0.0f);
    }

    /// <summary>
    /// This overload passes 0 for interpParam2.
    /// </summary>
    public float QueueMoveAtSpeed(float startTime, PhantomPoint startPos, PhantomPoint endPos, float screenPctPerSecond, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1)
    {
        float duration = ComputeTravelTime(startPos, endPos, screenPctPerSecond);
        QueueMove(startTime, startPos, endPos, duration, interpolationType, interpParam1, 0.0f);

        return duration;
    }

    public float QueueMoveAtSpeed(float startTime, PhantomPoint startPos, PhantomPoint endPos, float screenPctPerSecond, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1, float interpParam2)
    {
        float duration = ComputeTravelTime(startPos, endPos, screenPctPerSecond);
        QueueMove(startTime, startPos, endPos, duration, interpolationType, interpParam1, interpParam2);

        return duration;
    }

    public float QueueMoveAtSpeed(float startTime, PhantomPoint endPos, float screenPctPerSecond)
    {
        return QueueMoveAtSpeed(startTime, endPos, screenPctPerSecond, PhantomSpriteInterpolationCurveTypes.NONE, 0.0f, 0.0f);
    }

    public float QueueMoveAtSpeed(float startTime, PhantomPoint endPos, float screenPctPerSecond, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1)
    {
        // Travel time is measured from the base position at queue time, which is also where the
        // queued move starts.
        float duration = ComputeTravelTime(new PhantomPoint(m_iBaseXPos, m_iBaseYPos), endPos, screenPctPerSecond);
        QueueMove(startTime, endPos, duration, interpolationType, interpParam1, 0.0f);

        return duration;
    }

    public float QueueMoveAtSpeed(float startTime, PhantomPoint endPos, float screenPctPerSecond, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1, float interpParam2)
    {
        float duration = ComputeTravelTime(new PhantomPoint(m_iBaseXPos, m_iBaseYPos), endPos, screenPctPerSecond);
        QueueMove(startTime, endPos, duration, interpolationType, interpParam1, interpParam2);

        return duration;
    }

    public void QueueTileMapAnimation(float startTime,
                                      int startTile,
                                      int endTile,
                                      float fps,
                                      int loopCount,
                                      int framesInOneLoop,
                                      int loopStartsAtFrame,
                                      PhantomSpriteInterpolationCurveTypes interpolationType,
                                      float interpParam1,
                                      float interpParam2)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitTileMapAnimationAction(startTime, startTile, endTile, fps, interpolationType, interpParam1, interpParam2, loopCount, framesInOneLoop, loopStartsAtFrame);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// Passes NONE and zeros for the curve and loop arguments.
    /// </summary>
    public void QueueTileMapAnimation(float startTime, int startTile, int endTile, float fps)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitTileMapAnimationAction(startTime, startTile, endTile, fps, PhantomSpriteInterpolationCurveTypes.NONE, 0.0f, 0.0f, 0, 0, 0);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// The trailing true asks for a reversed animation. Update plays it with progress running from
    /// 1 to 0 and finishes on startFrame.
    /// </summary>
    public void QueueBackwardsTileMapAnimation(float startTime, int startTile, int endTile, float fps)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitTileMapAnimationAction(startTime, startTile, endTile, fps, PhantomSpriteInterpolationCurveTypes.NONE, 0.0f, 0.0f, 0, 0, 0, true);

        m_queuedActions.Add(act);
    }

    public void QueueBackwardsTileMapAnimation(float startTime,
                                               int startTile,
                                               int endTile,
                                               float fps,
                                               int loopCount,
                                               int framesInOneLoop,
                                               int loopStartsAtFrame,
                                               PhantomSpriteInterpolationCurveTypes interpolationType,
                                               float interpParam1,
                                               float interpParam2)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitTileMapAnimationAction(startTime, startTile, endTile, fps, interpolationType, interpParam1, interpParam2, loopCount, framesInOneLoop, loopStartsAtFrame, true);

        m_queuedActions.Add(act);
    }

    public void QueueVisible(float startTime, bool bVis)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitSetVisibleAction(startTime, bVis);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// Only tile-map sprites draw the blend. Every sprite still finishes the action with base alpha
    /// 1 and m_iCurrentTile set to endFrame.
    /// </summary>
    public void QueueCrossFade(float startTime, int startFrame, int endFrame, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitCrossFadeAction(startTime, startFrame, endFrame, duration);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// Clip rects are fractions of the source size, with the same meaning as m_CurrentClipRect.
    /// </summary>
    public void QueueAnimatedClip(float startTime,
                                  PhantomRect startClip,
                                  PhantomRect endClip,
                                  float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitAnimatedClipAction(startTime, startClip, endClip, duration);

        m_queuedActions.Add(act);
    }

    public void QueueStartAnimation(float startTime)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitStartAnimationAction(startTime);

        m_queuedActions.Add(act);
    }

    public void QueueStopAnimation(float startTime)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitStopAnimationAction(startTime);

        m_queuedActions.Add(act);
    }

    public void QueueHorizontalFlip(float startTime, bool bFlip)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitHorizontalFlipAction(startTime, bFlip);

        m_queuedActions.Add(act);
    }

    public void QueueVerticalFlip(float startTime, bool bFlip)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitVerticalFlipAction(startTime, bFlip);

        m_queuedActions.Add(act);
    }

    public void QueueSkewedParabola(float startTime, PhantomPoint startPos, PhantomPoint endPos, float height, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitSkewedParabola(startTime, duration, startPos, endPos, height);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// Starts from the base position at queue time, like the QueueMove overloads without a start
    /// position.
    /// </summary>
    public void QueueSkewedParabola(float startTime, PhantomPoint endPos, float height, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitSkewedParabola(startTime, duration, new PhantomPoint(m_iBaseXPos, m_iBaseYPos), endPos, height);

        m_queuedActions.Add(act);
    }

    public float QueueSkewedParabolaAtSpeed(float startTime, PhantomPoint startPos, PhantomPoint endPos, float height, float screenPctPerSecond)
    {
        float duration = ComputeTravelTime(startPos, endPos, screenPctPerSecond);
        QueueSkewedParabola(startTime, startPos, endPos, height, duration);

        return duration;
    }

    public float QueueSkewedParabolaAtSpeed(float startTime, PhantomPoint endPos, float height, float screenPctPerSecond)
    {
        float duration = ComputeTravelTime(new PhantomPoint(m_iBaseXPos, m_iBaseYPos), endPos, screenPctPerSecond);
        QueueSkewedParabola(startTime, endPos, height, duration);

        return duration;
    }

    /// <summary>
    /// stepCount sets the trail length, and skipCount sets how many Updates pass between captures.
    /// </summary>
    public void QueueMotionBlur(float startTime, int stepCount, int skipCount)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitMotionBlur(startTime, stepCount, skipCount);

        m_queuedActions.Add(act);
    }

    public void QueueStaticBlur(float startTime, float xStep, float yStep, int stepCount, bool isBidirectional)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitStaticBlur(startTime, xStep, yStep, stepCount, isBidirectional);

        m_queuedActions.Add(act);
    }

    public void QueueStopBlur(float startTime)
    {
        // Stops both kinds of blur: STATIC_BLUR clears bDoingMotionBlur, and a step count of 0
        // makes Draw do one plain draw.
        QueueStaticBlur(startTime, 0.0f, 0.0f, 0, false);
    }

    public void QueuePlaySound(float startTime, PhantomSample sample)
    {
        QueuePlaySound(startTime, sample, false);
    }

    public void QueuePlaySound(float startTime, PhantomSample sample, bool bLoop)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitPlaySound(startTime, sample, bLoop);

        m_queuedActions.Add(act);
    }

    public void QueueFadeInSound(float startTime, float fadeDuration, PhantomSample sample, bool bLoop, int endVolume)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitFadeInSound(startTime, fadeDuration, sample, bLoop, endVolume);

        m_queuedActions.Add(act);
    }

    public void QueueFadeOutSound(float startTime, float fadeDuration, PhantomSample sample, bool bPauseAfterFade)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitFadeOutSound(startTime, fadeDuration, sample, bPauseAfterFade);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// Here duration comes before the angles, unlike QueueFade and QueueScale, where it comes last.
    /// </summary>
    public void QueueRotation(float startTime, float duration, float fStartDegrees, float fEndDegrees)
    {
        QueueRotation(startTime, duration, fStartDegrees, fEndDegrees, PhantomSpriteInterpolationCurveTypes.NONE, 0.0f, 0.0f);
    }

    public void QueueRotation(float startTime, float duration, float fStartDegrees, float fEndDegrees, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1, float interpParam2)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitRotateAction(startTime, duration, fStartDegrees, fEndDegrees, interpolationType, interpParam1, interpParam2);

        m_queuedActions.Add(act);
    }

    public void QueueChangeText(float startTime, string newText)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitChangeTextAction(startTime, newText);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// Adds an action that only takes up time. Update removes an action once startTime + duration
    /// has passed, so ActionsQueueEmpty and ActionsComplete stay false until then.
    /// </summary>
    public void QueueDummyAction(float startTime, float duration)
    {
        PhantomSpriteQueuedAction act = new PhantomSpriteQueuedAction();
        act.InitDummyAction(startTime, duration);

        m_queuedActions.Add(act);
    }

    /// <summary>
    /// An animating tile map is checked first and returns early. A particle-system sprite is judged
    /// by its queue alone.
    /// </summary>
    public bool ActionsComplete()
    {
        if (m_AnimatingSymbol != null)
        {
            return (!m_AnimatingSymbol.IsAnimating()) && ActionsQueueEmpty();
        }
        if (m_PhantomParticle != null)
        {
            return ( !m_PhantomParticle.IsAnimating() ) && ActionsQueueEmpty();
        }

        return ActionsQueueEmpty();
    }

    public bool ActionsQueueEmpty()
    {
        return (m_queuedActions.Size() == 0);
    }

    /// <summary>
    /// Copies the current position into the base so the sprite does not snap back. Alpha, scale and
    /// rotation revert to their base values on the next Update, and blur and cross-fade state stay
    /// as they were.
    /// </summary>
    public void ClearActionsQueue()
    {
        m_queuedActions.Clear();

        m_iBaseXPos = m_iXPos;
        m_iBaseYPos = m_iYPos;
    }

    public float ComputeTravelTime(PhantomPoint startPos, PhantomPoint endPos, float screenPctPerSecond)
    {
        // Euclidean distance times 1000, divided by the speed. From (0,0) to (0.3,0.4) the
        // distance is 0.5, so at 0.25 per second the result is 2000.
        return 1000.0f * Mathf.Pow(Mathf.Pow(endPos.x - startPos.x, 2.0f) + Mathf.Pow(endPos.y - startPos.y, 2.0f), 0.5f) / screenPctPerSecond;
    }
}
