/*
 * Assigns numbers to sound effects in three blocks: None and the GUI sounds run 0 to 10, game
 * sounds start at 61 and jump sounds at 101.
 */
using UnityEngine;

public enum SoundType {
    None = 0,

    Button001,
    GUI_Tap,
    GUI_Reveal,
    GUI_Blink_01,
    ResultsStars_01,
    ResultsStars_02,
    ResultsStars_03,
    Game_VendingMachine_Rolling,
    Game_VendingMachine_Loose,
    Game_VendingMachine_Win,

    /// <summary>
    /// Numbering restarts at 61 here, so Game_Die_01 to Game_ShieldBreak take 62 to 75, and 11 to
    /// 60 are unnamed.
    /// </summary>
    SuccessEnd=61,//ゲーム成功終了
    Game_Die_01,
    Game_BigJump_01,
    Game_PickUp_Coin_01,
    Game_Pickup_Star_01,
    Game_StartAnim_01,
    Game_EndAnim_01,
    Game_Bubbles_01,
    Game_Blob_Reveal_01,
    Game_Glass_Platform_01,
    Game_Glass_Platform_Smash_01,
    Game_Jumped_Up,
    Game_Coins,
    Game_Checkpoint,
    Game_ShieldBreak,

    /// <summary>
    /// Numbering restarts at 101: JumpOver01 to JumpOver12 take 101 to 112, and the JumpUp groups
    /// continue from 113 to 124, so an inserted name shifts all later values.
    /// </summary>
    JumpOver01=101,
    JumpOver02,
    JumpOver03,
    JumpOver04,
    JumpOver05,
    JumpOver06,
    JumpOver07,
    JumpOver08,
    JumpOver09,
    JumpOver10,
    JumpOver11,
    JumpOver12,

    JumpUpA01,
    JumpUpA02,
    JumpUpA03,

    JumpUpB01,
    JumpUpB02,
    JumpUpB03,

    JumpUpC01,
    JumpUpC02,
    JumpUpC03,

    JumpUpD01,
    JumpUpD02,
    JumpUpD03,
}
