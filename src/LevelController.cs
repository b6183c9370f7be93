using System;
using UnityEngine;

/// <summary>
/// Builds the level of the run and reports what the ball does on its tiles.
/// </summary>
public class LevelController : MonoBehaviour
{
    public Level levelPrefab;
    [HideInInspector]
    public Level level;

    public Action<Tile> onJumpedOnTile = tile => { };
    public Action onGlassTileCrackEvent = () => { };

    public void BuildLevel(LevelData data)
    {
        level = Instantiate(levelPrefab);
        level.transform.SetParent(transform);
        level.Build(data);
    }

    /// <summary>
    /// The highest unbroken tile of the column at or below maxHeight, or null when the ball would
    /// fall off the level there.
    /// </summary>
    public Tile GetLandingTile(int index, int maxHeight)
    {
        for (int height = maxHeight; height >= 0; height--)
        {
            var tile = level.GetTile(index, height);
            if (tile != null && !tile.hiddenByBeautify)
            {
                return tile;
            }
        }
        return null;
    }
}
