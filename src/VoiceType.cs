/*
 * VoiceName and VoiceType assign numbers, with explicit jumps to 101 and 40.
 */
using UnityEngine;

public enum VoiceName
{
	BallKilled,
	BallBorn,
	BallLaneChange,
	BallJump = 101
}

public enum VoiceType {
	BallKilled = 1, 
    BallBorn,

	Jump001 = 40,
	Jump002,
	Jump003,
	Jump004,
}
