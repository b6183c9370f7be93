/*
 * Lists fourteen achievements, numbered 0 to 13 by declaration order.
 */
using UnityEngine;

public enum Achievements
{
    TrialAndError,
    AllShiny,
    
    TheHiddenLevel,
    ChallengeAccepted,

    EasyAsAPie,
    YouAreNotPrepared,
    
    ThePathOfGlass,
    PileOfGold,
    
    EveryNookAndCranny,
    CollectEmAll,
    
    ThreeTimesTheCharm,
    IDontGiveUp,

    AlmostHadIt,
    MissedSomething
}
