using System;
using UnityEngine;

/// <summary>
/// Daily challenge calendar: today's challenge data, the countdown to the next one and the reset of
/// the previous day's progress. Days are local calendar days.
/// </summary>
public class DailyEventController : MonoBehaviour
{
    static DailyEventController instance;

    public float easy = 1f / 3f;
    public float medium = 1f / 3f;
    public float hard = 1f / 3f;
    public int tiles = 1;
    public int coins = 100;

    /// <summary>
    /// The scene's controller; one is created when the scene has none.
    /// </summary>
    public static DailyEventController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("DailyEventController").AddComponent<DailyEventController>();
            }

            return instance;
        }
    }

    /// <summary>
    /// The seed is today's date as yyyyMMdd, so every player gets the same level on a day; the
    /// difficulty is the one saved for today (Unselected until chosen).
    /// </summary>
    public DailyChallengeData GetDailyChallengeDataForToday()
    {
        DateTime today = DateTime.Today;
        int seed = today.Year * 10000 + today.Month * 100 + today.Day;

        return new DailyChallengeData(seed, easy, medium, hard, tiles, coins, SaveManager.Instance.GetDailyChallengeDifficulty());
    }

    /// <summary>
    /// Time left until local midnight, e.g. "05:42:17".
    /// </summary>
    public string GetNextDayFormattedCountown()
    {
        TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
        return string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
    }

    /// <summary>
    /// Clears the daily run when the last launch was on an earlier day.
    /// </summary>
    public void ClearOldDailyChallengeProgress()
    {
        if (DaysSincePreviousTime(SaveManager.Instance.GetLastGameLaunchTime()) > 0)
        {
            SaveManager.Instance.ClearDailyChallengeProgress();
        }
    }

    /// <summary>
    /// Calendar days from a DateTime.ToBinary value to today; 0 (never) gives a very large number.
    /// </summary>
    public static int DaysSincePreviousTime(long binaryTime)
    {
        return (DateTime.Today - DateTime.FromBinary(binaryTime).Date).Days;
    }
}
