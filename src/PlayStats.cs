using System.Collections.Generic;

/// <summary>
/// Stats of one run: progress, collected points and coins, the last checkpoint and the shields.
/// </summary>
public class PlayStats
{
    public float progress;
    public LinkedList<Position> pointsCollected = new LinkedList<Position>();
    public LinkedList<Position> coinsCollected = new LinkedList<Position>();
    public int lastCheckpointValue;
    public Position lastCheckpointPosition;
    public int shields;
    public int shieldsBought;
    public int coinsBeforeThis;
    public bool dailyCoinsDoubled;

    public int NumberOfPointsCollected
    {
        get { return pointsCollected.Count; }
    }

    public int NumberOfCoinsCollected
    {
        get { return coinsCollected.Count; }
    }

    public PlayStats()
    {
    }

    /// <summary>
    /// Deep copy: the lists are new, so later pickups on either object leave the other unchanged.
    /// </summary>
    public PlayStats(PlayStats other)
    {
        progress = other.progress;
        pointsCollected = new LinkedList<Position>(other.pointsCollected);
        coinsCollected = new LinkedList<Position>(other.coinsCollected);
        lastCheckpointValue = other.lastCheckpointValue;
        lastCheckpointPosition = other.lastCheckpointPosition;
        shields = other.shields;
        shieldsBought = other.shieldsBought;
        coinsBeforeThis = other.coinsBeforeThis;
        dailyCoinsDoubled = other.dailyCoinsDoubled;
    }
}
