using System;
using UnityEngine;

/// <summary>
/// The player's ball: the tile it stands on and its x along the run.
/// </summary>
public class Ball : MonoBehaviour
{
    public float lineX;
    public Action onBallBlink = () => { };

    private Position position;

    public Position GetPosition()
    {
        return position;
    }

    public void SetPosition(Position position)
    {
        this.position = position;
    }

    /// <summary>
    /// Animation event of the ball's blink animation.
    /// </summary>
    public void Blink()
    {
        onBallBlink();
    }
}
