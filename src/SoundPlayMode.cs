/*
 * Play orders Normal, Random and PingPong, with Normal as the default 0.
 */
using UnityEngine;

public enum SoundPlayMode {
    Normal,
    Random,
    PingPong
}
