/*
 * Difficulty choices, with Unselected as the default 0 before Easy, Medium and Hard.
 */
using UnityEngine;

public enum DailyChallengeDifficulty
{
    Unselected,
    Easy,
    Medium,
    Hard
}
