using System;
using UnityEngine;

/// <summary>
/// Tells the platform the game runs on. Application.platform gives the system; the GAME_DEVICE
/// setting tells the devices that share one system apart (AndroidTV or Amazon on Android,
/// PcStand on a desktop player).
/// </summary>
public static class PlatformChecker
{
    public static PlatformTypes PlatformType
    {
        get
        {
            string device = Environment.GetEnvironmentVariable("GAME_DEVICE");
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    if (device == "AndroidTV") return PlatformTypes.AndroidTV;
                    if (device == "Amazon") return PlatformTypes.Amazon;
                    return PlatformTypes.Android;
                case RuntimePlatform.IPhonePlayer:
                    return PlatformTypes.IOS;
                case RuntimePlatform.tvOS:
                    return PlatformTypes.AppleTv;
                case RuntimePlatform.WindowsEditor:
                    return PlatformTypes.WindowsEditor;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.LinuxPlayer:
                    if (device == "PcStand") return PlatformTypes.PcStand;
                    return PlatformTypes.Desktop;
                default:
                    return PlatformTypes.Unknown;
            }
        }
    }

    /// <summary>
    /// True when the current platform is the given one or belongs to the given group.
    /// </summary>
    public static bool ValidPlatform(PlatformTypes platforms)
    {
        return (PlatformType & platforms) != 0;
    }
}
