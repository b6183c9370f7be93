using UnityEngine;

//Updateでの処理に寄せ、ボタン入力が認識された直前の状態に
public enum InputEventType {
    /// <summary>
    /// Jump is a tap. HoldUp also jumps, ending a hold that HoldDown began.
    /// </summary>
    Jump,       //長押しせずジャンプ
    HoldDown,   //Holdを検知し、高さ調節モードに入る
    HoldUp,     //高さ調節モードを抜けたことを伝え、ジャンプする
    Back
}
