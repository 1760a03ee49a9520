/// <summary>
/// Names the two aspect ratio choices, AR_4X3 and AR_16X9.
/// </summary>
public enum AspectRatios {
	AR_4X3,
	AR_16X9
}
