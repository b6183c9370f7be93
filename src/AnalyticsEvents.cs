/// <summary>
/// Analytics event names. The InApp names end in "_" because the product name is appended.
/// </summary>
public static class AnalyticsEvents
{
    public const string NoInternetConnection = "NoInternetConnection";
    public const string DailyChallengePressed = "DailyChallengePressed";
    public const string InAppSucceeded = "InAppSucceeded_";
    public const string InAppFailed = "InAppFailed_";
    public const string VideoCheckpointPressed = "VideoCheckpointPressed";
    public const string CheckpointVideoSuccess = "CheckpointVideoSuccess";
    public const string CheckpointVideoFailed = "CheckpointVideoFailed";
    public const string FreeCheckpointsButtonAppeared = "FreeCheckpointsButtonAppeared";
    public const string FreeCheckpointsBought = "FreeCheckpointsBought";
    public const string UnlockButtonPressed = "UnlockButtonPressed";
}
