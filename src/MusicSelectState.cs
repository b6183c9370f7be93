/*
 * Two music selection states; Hidden is the default 0, Selecting is 1.
 */
using UnityEngine;

public enum MusicSelectState
{
    Hidden,
    Selecting
}
