/// <summary>
/// Canvas scale width keys: one for standalone, one mobile default.
/// </summary>
public enum CanvasScaleWidths
{
	Standalone,
	MobileDefault
}
