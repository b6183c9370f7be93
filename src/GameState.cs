using UnityEngine;

/// <summary>
/// Paused comes last, so it is numbered after both finished states.
/// </summary>
public enum GameState
{
    Uninitialized,  //ゲームオブジェクトがまだ初期化されていない状態
    Initialized,    //初期化されたが描画開始前で、操作はできない状態
    BallAppeared,   //描画が開始され、操作可能になった状態
    Playing,        //ゲーム進行中の状態
    FinishedSuccess,        //ゲームが終了した（成功）状態
    FinishedFailed,         //ゲームが終了した（失敗）状態
    Paused
}
