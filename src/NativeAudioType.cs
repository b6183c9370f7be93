/*
 * Names audio channels Music, Sound and Voice, plus Master, valued 0 to 3.
 */
using UnityEngine;

public enum NativeAudioType
{
    Music,
    Sound,
    Voice,
    Master
}
