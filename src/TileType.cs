/*
 * Lists tile kinds from Empty as 0 to Tube as 18, including spike, spring, moving, growing,
 * shrinking, glass, checkpoint and tube tiles.
 */
using UnityEngine;

public enum TileType {
    Empty,
    Basic,
    Start,
    End,
    Spike,
    CeilingSpike,
    Spring,
    SpringTarget,
    MovingFromRight,
    MovingFromLeft,
    Grow1,
    Shrink1,
    Grow2,
    Shrink2,
    GlassBreak,
    GlassSafe,
    Checkpoint,
    TubeEntrance,
    Tube
}
