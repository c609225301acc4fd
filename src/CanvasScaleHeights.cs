/// <summary>
/// Canvas scale height keys: one for standalone, one mobile default.
/// </summary>
public enum CanvasScaleHeights
{
	Standalone,
	MobileDefault
}
