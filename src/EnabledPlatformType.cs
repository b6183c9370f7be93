/*
 * Answers for one entry of a platform list at a time: ALL always matches, ANDROID_TV goes by
 * PlatformChecker, and the rest go by Unity's Application state.
 */
using UnityEngine;

/// <summary>
/// Matches the inspector platform lists (EnabledPlatformTypes) against the running platform.
/// </summary>
public static class EnabledPlatformType
{
    public static bool ValidPlatform(EnabledPlatformTypes type)
    {
        switch (type)
        {
            case EnabledPlatformTypes.ALL:
                return true;
            case EnabledPlatformTypes.ANDROID_TV:
                return PlatformChecker.PlatformType == PlatformTypes.AndroidTV;
            // This is true in the editor whatever the build target is; in the editor
            // Application.platform names the editor, so IOS and ANDROID do not match there.
            case EnabledPlatformTypes.EDITOR:
                return Application.isEditor;
            case EnabledPlatformTypes.IOS:
                return Application.platform == RuntimePlatform.IPhonePlayer;
            case EnabledPlatformTypes.ANDROID:
                return Application.platform == RuntimePlatform.Android;
            // Values not listed here never enable a platform.
            default:
                return false;
        }
    }
}
