/// <summary>
/// Platform names with fixed integer values; ALL is -1 and ANDROID_TV is -100.
/// </summary>
public enum EnabledPlatformTypes
{
    ALL = -1,
    EDITOR = 0,
    IOS = 8,
    ANDROID = 11,
    ANDROID_TV = -100
}
