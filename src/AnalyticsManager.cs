using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends game events to the analytics service of PluginManager. The Checked variants send an
/// event only once per install, remembered in PlayerPrefs.
/// </summary>
public static class AnalyticsManager
{
    const string checkedPrefix = "CheckedLogEvent_";

    public static void LogEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        PluginManager.Instance.Analytics.LogEvent(eventName, parameters, false);
    }

    public static void LogEvent(string eventName, string parameterName, string parameterValue)
    {
        LogEvent(eventName, new Dictionary<string, string> { { parameterName, parameterValue } });
    }

    public static void CheckedLogEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        if (PlayerPrefs.GetInt(checkedPrefix + eventName, 0) == 0)
        {
            PlayerPrefs.SetInt(checkedPrefix + eventName, 1);
            PlayerPrefs.Save();
            LogEvent(eventName, parameters);
        }
    }

    public static void CheckedLogEvent(string eventName, string parameterName, string parameterValue)
    {
        CheckedLogEvent(eventName, new Dictionary<string, string> { { parameterName, parameterValue } });
    }

    /// <summary>
    /// Rounds down to a multiple of step, e.g. (27, 10) gives 20.
    /// </summary>
    public static int RoundDown(int value, int step)
    {
        return Mathf.FloorToInt((float)value / step) * step;
    }
}
