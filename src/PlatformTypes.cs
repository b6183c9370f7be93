/// <summary>
/// Platforms as flags, so groups (TouchPlatforms, Whitelist) can be checked with one mask.
/// IOS/iOS and TV/AndroidTV are two spellings of one platform (ToString gives the later one).
/// </summary>
[System.Flags]
public enum PlatformTypes
{
    None = 0,
    Unknown = 1,
    Android = 2,
    iOS = 4,
    IOS = iOS,
    TV = 8,
    AndroidTV = TV,
    AppleTv = 16,
    Amazon = 32,
    Desktop = 64,
    PcStand = 128,
    WindowsEditor = 256,

    TouchPlatforms = Android | IOS | Amazon,
    Whitelist = Android | AndroidTV
}
