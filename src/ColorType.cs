/*
 * Names colour roles for locked and unlocked level text, tiles by difficulty, buttons, floating
 * numbers, packs and voice-maker controls, numbered from 0 by order.
 */
using UnityEngine;

public enum ColorType
{
    LevelLockedText,
    LevelUnlockedText,
    TileEasy,
    TileMedium,
    TileHard,
    TileNeutral,
    ButtonInactive,
    ButtonGreen,
    ButtonYellow,
    ButtonBlue,
    ButtonGray,
    ButtonLightYellow,
    FloatingNumberNormal,
    FloatingNumberStar,
    TileBonus,
    Pack1,
    Pack2,
    ButtonCheckpoint,
    ButtonPurple,
    ButtonVoiceMakerGreen,
    ButtonVoiceMakerWhite,
    ButtonVoiceMakerRed,
    ButtonVoiceMakerGray,
    TextVoiceMakerOrange,
    TextVoiceMakerBlack
}
