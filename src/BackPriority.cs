/*
 * Two back priority levels; Popup's value 10 is above Normal's 1.
 */
using UnityEngine;

public enum BackPriority
{
    Normal = 1,
    Popup = 10
}
