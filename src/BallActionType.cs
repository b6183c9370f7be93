/*
 * Names seven ball actions, from Step as 0 to Slide as 6.
 */
using UnityEngine;

public enum BallActionType
{
    Step,
    JumpForward,
    JumpUp,
    SpringNext,
    SpringNow,
    Reveal,
    Slide
}
