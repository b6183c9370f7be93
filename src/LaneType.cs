/*
 * Names four lane kinds, Easy, Medium, Hard and Bonus, valued 0 to 3.
 */
using UnityEngine;

public enum LaneType {
    Easy,
    Medium,
    Hard,
    Bonus
}
