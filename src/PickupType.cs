/*
 * Names the two pickup kinds, Point and Coin, valued 0 and 1.
 */
using UnityEngine;

public enum PickupType {
    Point,
    Coin
}
