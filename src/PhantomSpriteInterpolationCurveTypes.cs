/// <summary>
/// Names the curve choices: NONE, EXPONENTIAL and SWAPPED_EXPONENTIAL.
/// </summary>
public enum PhantomSpriteInterpolationCurveTypes {
	NONE,
	EXPONENTIAL,
	SWAPPED_EXPONENTIAL
}
