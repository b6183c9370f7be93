/*
 * Two fly-up kinds, coin and point, valued 0 and 1.
 */
using UnityEngine;

public enum FlyUpTypes {
    coin,
    point
}
