/// <summary>
/// Popup telling that no further stages exist yet; it only closes.
/// </summary>
public class ComingSoonPopup : MenuPanel
{
}
