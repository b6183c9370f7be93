/// <summary>
/// Ad analytics event names; logged with ToString().
/// </summary>
public enum AdsEvents
{
    InterstitialShow,
    InterstitialClosed
}
