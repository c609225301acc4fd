/// <summary>
/// Adds nothing to the base overlay; it exists as its own component type.
/// </summary>
public class CreditOverlay : OverlayPanelImplementor {

}
