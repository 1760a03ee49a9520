/// <summary>
/// Holds one timed sprite action as a plain record. Each Init method sets actionType and startTime,
/// plus only the fields that kind of action reads; every other field keeps the value from the
/// constructor or an earlier Init call. Several fields serve more than one kind: startPct and
/// endPct carry fade amounts, scales or rotation degrees, and startFrame and endFrame carry tile
/// numbers or cross-fade frames. Timed kinds receive their duration directly, except the tile map
/// animation, which derives it from a frame count and fps. An instance can be reused by calling
/// another Init method, which overwrites only that method's own fields.
/// </summary>
public class PhantomSpriteQueuedAction {
	public PhantomSpriteQueuedActionTypes actionType;
	
	public float startTime;
	public float duration;
	
	/// <summary>
	/// Shared start and end values: fade amount for FADE, scale for SCALE, SCALE_X and SCALE_Y, and
	/// degrees for ROTATE.
	/// </summary>
	public float startPct;
	public float endPct;
	
	/// <summary>
	/// Endpoints for both MOVE and SKEWED_PARABOLA.
	/// </summary>
	public PhantomPoint startPos;
	public PhantomPoint endPos;
	
	/// <summary>
	/// Tile range for TILE_MAP_ANIMATION, after any reordering in its Init method, or the two
	/// frames of CROSS_FADE.
	/// </summary>
	public int startFrame;
	public int endFrame;
	public float fps;
	
	public bool bVis;
	public bool bFlip;
	
	/// <summary>
	/// Only the move, rotate and tile map animation Init methods assign the curve type and its two
	/// parameters; other kinds leave the NONE set by the constructor, unless an earlier Init on
	/// this instance changed it.
	/// </summary>
	public PhantomSpriteInterpolationCurveTypes interpolationType;
	public float interpParam1;
	public float interpParam2;
	public float interpolationExponent;
	
	public float parabolaHeight;
	
	/// <summary>
	/// Step sizes apply to STATIC_BLUR; MOTION_BLUR sets only the step and skip counts.
	/// </summary>
	public float blurXStep;
	public float blurYStep;
	public bool blurIsBidirectional;
	public int blurStepCount;
	public int blurSkipCount;

	public PhantomSample sample;
	public float sampleFadeDuration;
	public bool bLoopSample;
	public bool bPauseSampleAfterFade;
	/// <summary>
	/// The constructor sets this to 100, and only InitFadeInSound changes it.
	/// </summary>
	public int endSampleVolume;
	
	public PhantomRect startRect;
	public PhantomRect endRect;
	
	/// <summary>
	/// Filled by InitTileMapAnimationAction; maxTileMapFrames keeps the frame count it computed.
	/// </summary>
	public int loopCount;
	public int framesInOneLoop;
	public int loopFrameOffset;
	public int maxTileMapFrames;
	public bool interpolateBackwards;

	public string newText;
	
	public PhantomSpriteQueuedAction() {
		actionType = PhantomSpriteQueuedActionTypes.FADE;
		startTime = 0;
		duration = 0;
		startPct = 0;
		endPct = 0;
		startPos = new PhantomPoint(0, 0);
		endPos = new PhantomPoint(0, 0);
		startFrame = 0;
		endFrame = 0;
		fps = 0;
		bVis = false;
		interpolationType = PhantomSpriteInterpolationCurveTypes.NONE;
		interpParam1 = 0;
		interpParam2 = 0;
		parabolaHeight = 0.0f;
		blurXStep = 0;
		blurYStep = 0;
		blurIsBidirectional = false;
		blurStepCount = 0;
		sample = null;
		sampleFadeDuration = 0.0f;
		bLoopSample = false;
		bPauseSampleAfterFade = false;
		endSampleVolume = 100;
		
		loopCount = 0;
		// Both frames are still 0 at this point, so this yields 0.
		framesInOneLoop = this.endFrame - this.startFrame;
		loopFrameOffset = 0;
		maxTileMapFrames = 0;
		interpolateBackwards = false;
		
		newText = string.Empty;
	}
	
	public void InitFadeAction(float startTime, float duration, float startFade, float endFade) {
		actionType = PhantomSpriteQueuedActionTypes.FADE;
		this.startTime = startTime;
		this.duration = duration;
		this.startPct = startFade;
		this.endPct = endFade;
	}
	public void InitScaleAction(float startTime, float duration, float startScale, float endScale) {
		actionType = PhantomSpriteQueuedActionTypes.SCALE;
		this.startTime = startTime;
		this.duration = duration;
		this.startPct = startScale;
		this.endPct = endScale;
	}
	public void InitXScaleAction(float startTime, float duration, float startScale, float endScale) {
		actionType = PhantomSpriteQueuedActionTypes.SCALE_X;
		this.startTime = startTime;
		this.duration = duration;
		this.startPct = startScale;
		this.endPct = endScale;
	}
	public void InitYScaleAction(float startTime, float duration, float startScale, float endScale) {
		actionType = PhantomSpriteQueuedActionTypes.SCALE_Y;
		this.startTime = startTime;
		this.duration = duration;
		this.startPct = startScale;
		this.endPct = endScale;
	}
	/// <summary>
	/// A straight move: no interpolation curve and both curve parameters 0.
	/// </summary>
	public void InitMoveAction(float startTime, float duration, PhantomPoint startPos, PhantomPoint endPos) {
		InitMoveAction(startTime, duration, startPos, endPos, PhantomSpriteInterpolationCurveTypes.NONE, 0, 0);
	}
	public void InitMoveAction(float startTime, float duration, PhantomPoint startPos, PhantomPoint endPos, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1, float interpParam2) {
		actionType = PhantomSpriteQueuedActionTypes.MOVE;
		this.startTime = startTime;
		this.duration = duration;
		this.startPos = startPos;
		this.endPos = endPos;
		this.interpParam1 = interpParam1;
		this.interpParam2 = interpParam2;
		this.interpolationType = interpolationType;
	}
	/// <summary>
	/// Counts the frames to play, then sets duration to (count + 1) frames at 1000 / fps each. With
	/// start 2, end 5, no loops and fps 10, the count is 3 and the duration is 4 * 100 = 400.
	/// </summary>
	public void InitTileMapAnimationAction(float startTime, int startTile, int endTile, float fps, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1, float interpParam2, int loopCount, int framesInOneLoop, int loopFrameOffset, bool backwards = false) {
		int actualNumFrames = endTile - startTile;
		
		// A reversed range without loops is turned into a forward range with the play direction
		// flipped. Start 5, end 2 gives a count of 3, the range 2 to 5, and backwards inverted.
		if (endTile < startTile) {
			if (loopCount > 0) {
				actualNumFrames = framesInOneLoop + loopFrameOffset - startTile + 1 + endTile - loopFrameOffset;
			} else {
				actualNumFrames = startTile - endTile;
				backwards = !backwards;
				startTile = endTile;
				endTile = startTile + actualNumFrames;
			}
		}
		
		// With loops, the count depends on whether the range starts at the loop offset and whether
		// it ends on the last frame of a loop. With framesInOneLoop 4, offset 0, start 0, end 3
		// and loopCount 2, the first branch gives 4 * 3 = 12. With start 1, end 2 and loopCount 1,
		// the last branch gives 4 + (4 - 1) + 2 = 9.
		if (loopCount > 0) {
			if (startTile == loopFrameOffset && endTile + 1 == framesInOneLoop + startTile) {
				actualNumFrames = framesInOneLoop * (loopCount + 1);
			} else if (startTile == loopFrameOffset && endTile + 1 != framesInOneLoop + startTile) {
				actualNumFrames = framesInOneLoop * loopCount + endTile - startTile;
			} else if (startTile != loopFrameOffset && endTile + 1 == framesInOneLoop + startTile) {
				actualNumFrames = framesInOneLoop * loopCount + (framesInOneLoop + loopFrameOffset - startTile);
			} else {
				actualNumFrames = framesInOneLoop * loopCount + (framesInOneLoop + loopFrameOffset - startTile) + (endTile - loopFrameOffset);
			}
		}
		
		maxTileMapFrames = actualNumFrames;
		this.loopCount = loopCount;
		this.framesInOneLoop = framesInOneLoop;
		
		actionType = PhantomSpriteQueuedActionTypes.TILE_MAP_ANIMATION;
		this.startTime = startTime;
		// The +1 counts both end frames. For example, 12 frames at fps 20 give 13 * 50 = 650.
		this.duration = ((actualNumFrames+1) * (1000.0f/fps));
		this.interpParam1 = interpParam1;
		this.interpParam2= interpParam2;
		this.interpolationType = interpolationType;

		if (duration < 0) duration *= -1; // Account for the numFrames diagnostic, which will be negative if startTile > endTile.
		this.startFrame = startTile;
		this.endFrame = endTile;
		this.fps = fps;
		this.loopFrameOffset = loopFrameOffset;
		// True when the caller asked for reverse play, or when a reversed non-looping range was
		// swapped above; if both, the two flips cancel.
		this.interpolateBackwards = backwards;
	}
	public void InitSetVisibleAction(float startTime, bool bVis) {
		actionType = PhantomSpriteQueuedActionTypes.SET_VISIBLE;
		this.startTime = startTime;
		this.bVis = bVis;
	}
	/// <summary>
	/// Cross fade reuses the frame fields and takes its duration directly.
	/// </summary>
	public void InitCrossFadeAction(float startTime, int startFrame, int endFrame, float duration) {
		actionType = PhantomSpriteQueuedActionTypes.CROSS_FADE;
		this.startTime = startTime;
		this.startFrame = startFrame;
		this.endFrame = endFrame;
		this.duration = duration;
	}
	public void InitAnimatedClipAction(float startTime, PhantomRect startClip, PhantomRect endClip, float duration) {
		actionType = PhantomSpriteQueuedActionTypes.ANIMATED_CLIP;
		this.startTime = startTime;
		this.startRect = startClip;
		this.endRect = endClip;
		this.duration = duration;
	}
	public void InitStartAnimationAction(float startTime) {
		actionType = PhantomSpriteQueuedActionTypes.START_ANIMATION;
		this.startTime = startTime;
	}
	public void InitStopAnimationAction(float startTime) {
		actionType = PhantomSpriteQueuedActionTypes.STOP_ANIMATION;
		this.startTime = startTime;
	}
	public void InitHorizontalFlipAction(float startTime, bool bFlip) {
		actionType = PhantomSpriteQueuedActionTypes.HORIZONTAL_FLIP;
		this.startTime = startTime;
		this.bFlip = bFlip;
	}
	public void InitVerticalFlipAction(float startTime, bool bFlip) {
		actionType = PhantomSpriteQueuedActionTypes.VERTICAL_FLIP;
		this.startTime = startTime;
		this.bFlip = bFlip;
	}
	public void InitSkewedParabola(float startTime, float duration, PhantomPoint startPos, PhantomPoint endPos, float height) {
		actionType = PhantomSpriteQueuedActionTypes.SKEWED_PARABOLA;
		this.startTime = startTime;
		this.duration = duration;
		this.startPos = startPos;
		this.endPos = endPos;
		this.parabolaHeight = height;
	}
	/// <summary>
	/// Motion blur records only the step and skip counts; the step sizes and bidirectional flag
	/// keep their previous values.
	/// </summary>
	public void InitMotionBlur(float startTime, int blurStepCount, int blurSkipCount) {
		actionType = PhantomSpriteQueuedActionTypes.MOTION_BLUR;
		this.startTime = startTime;
		this.blurStepCount = blurStepCount;
		this.blurSkipCount = blurSkipCount;
	}
	public void InitStaticBlur(float startTime, float blurXStep, float blurYStep, int blurStepCount, bool blurIsBidirectional) {
		actionType = PhantomSpriteQueuedActionTypes.STATIC_BLUR;
		this.startTime = startTime;
		this.blurXStep = blurXStep;
		this.blurYStep = blurYStep;
		this.blurStepCount = blurStepCount;
		this.blurIsBidirectional = blurIsBidirectional;
	}
	public void InitPlaySound(float startTime, PhantomSample sample, bool bLoop) {
		actionType = PhantomSpriteQueuedActionTypes.PLAY_SOUND;
		this.startTime = startTime;
		this.bLoopSample = bLoop;
		this.sample = sample;
	}
	/// <summary>
	/// Only fade-in writes the target volume and the loop flag together; fade-out writes the pause
	/// flag instead.
	/// </summary>
	public void InitFadeInSound(float startTime, float fadeDuration, PhantomSample sample, bool bLoop, int endVolume) {
		actionType = PhantomSpriteQueuedActionTypes.FADE_IN_SOUND;
		this.startTime = startTime;
		this.sampleFadeDuration = fadeDuration;
		this.bLoopSample = bLoop;
		this.endSampleVolume = endVolume;
		this.sample = sample;
	}
	public void InitFadeOutSound(float startTime, float fadeDuration, PhantomSample sample, bool bPauseAfterFade) {
		actionType = PhantomSpriteQueuedActionTypes.FADE_OUT_SOUND;
		this.startTime = startTime;
		this.sampleFadeDuration = fadeDuration;
		this.bPauseSampleAfterFade = bPauseAfterFade;
		this.sample = sample;
	}
	/// <summary>
	/// Rotation with no interpolation curve; the degrees go into startPct and endPct.
	/// </summary>
	public void InitRotateAction(float startTime, float duration, float fStartDegrees, float fEndDegrees) {
		InitRotateAction(startTime, duration, fStartDegrees, fEndDegrees, PhantomSpriteInterpolationCurveTypes.NONE, 0, 0);
	}
	public void InitRotateAction(float startTime, float duration, float fStartDegrees, float fEndDegrees, PhantomSpriteInterpolationCurveTypes interpolationType, float interpParam1, float interpParam2) {
		actionType = PhantomSpriteQueuedActionTypes.ROTATE;
		this.startTime = startTime;
		this.duration = duration;
		this.startPct = fStartDegrees;
		this.endPct = fEndDegrees;
		this.interpParam1 = interpParam1;
		this.interpParam2 = interpParam2;
		this.interpolationType = interpolationType;
	}
	/// <summary>
	/// The replacement string is stored as given.
	/// </summary>
	public void InitChangeTextAction(float startTime, string newString) {
		newText = newString;
		actionType = PhantomSpriteQueuedActionTypes.CHANGE_TEXT;
		this.startTime = startTime;
	}
	/// <summary>
	/// Only a start time and duration, for an action that changes nothing.
	/// </summary>
	public void InitDummyAction(float startTime, float duration) {
		actionType = PhantomSpriteQueuedActionTypes.DUMMY_ACTION;
		this.startTime = startTime;
		this.duration = duration;
	}
}
