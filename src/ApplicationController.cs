/*
 * On start, saves the first launch time in PlayerPrefs and works out whole days since install. It
 * then logs install and launch analytics events tagged with the platform and starts an analytics
 * session.
 */
using System;
using System.Collections;
using Casino;
using UnityEngine;

public class ApplicationController : MonoBehaviour
{
	private IEnumerator Start()
	{
        yield return null;
        yield return null;

        var installTime = TimeSpan.Zero;
        var deltaDays = 0d;
        if (PlayerPrefs.GetString("InstallDate", string.Empty).Equals(string.Empty))
        {
            PlayerPrefs.SetString("InstallDate", DateTime.Now.Ticks.ToString());
        }
        else
        {
            installTime = new TimeSpan(long.Parse(PlayerPrefs.GetString("InstallDate", string.Empty)));
        }
        // On first launch installTime stays zero, so the event is "launch-on-day-0". A launch 2.7
        // days after install truncates to "launch-on-day-2".
        if (installTime != TimeSpan.Zero)
        {
            deltaDays = (new TimeSpan(DateTime.Now.Ticks) - installTime).TotalDays;
        }
        AnalyticsManager.CheckedLogEvent("InstalledOn", "platform", PlatformChecker.PlatformType.ToString());
        AnalyticsManager.LogEvent("launch-on-day-" + (int)deltaDays, "platform", PlatformChecker.PlatformType.ToString());
        PluginManager.Instance.Analytics.StartSession ();
    }
}
