/*
 * Three-state setting whose default value 0 is Undecided, then Off and On.
 */
using UnityEngine;

public enum CloudSaveAutoSync
{
    Undecided,
    Off,
    On
}
