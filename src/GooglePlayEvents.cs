/*
 * Lists event names for rewards, purchases, ads, tutorials, stage and daily challenge outcomes,
 * and stars earned, numbered from 0 by order.
 */
using UnityEngine;

public enum GooglePlayEvents
{
    DailyChallengeReward,
    DoubleCoinSucceeded,
    OfferWallCompleted,
    CoinsPurchased,
    CharacterSpinned,
    CheckpointUsed,
    SongPurchased,
    InterstitialAppeared,
    RewardedVideoWatched,
    Tutorial1Succeeded,
    Tutorial2Succeeded,
    Tutorial3Succeeded,
    Tutorial4Succeeded,
    StageSucceeded,
    StageFailed,

    DailyChallengeSucceeded,
    DailyChallengeFailed,

    StarsEarned
}
