using UnityEngine;

/// <summary>
/// One placed tile of a level. It sits at (index * tileWidth, height * tileHeight).
/// </summary>
public class Tile : MonoBehaviour
{
    public TileData data;
    /// <summary>
    /// Keeps the tile hidden when the camera activates the tiles around it; a broken glass tile is
    /// hidden this way.
    /// </summary>
    public bool hiddenByBeautify;

    public void Initialize(TileData data)
    {
        this.data = data;
        name = data.type + " " + data.position.index + "," + data.position.height;
        var config = ConfigDatabase.Instance.levelConfig;
        transform.position = new Vector3(data.position.index * config.tileWidth, data.position.height * config.tileHeight, 0);
    }
}
