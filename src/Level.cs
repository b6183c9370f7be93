using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tiles of one level placed in the scene, and the record markers on it.
/// </summary>
public class Level : MonoBehaviour
{
    public Tile tilePrefab;
    public GameObject recordMarkerPrefab;
    public LevelData data;
    /// <summary>
    /// Set by the level editor, where no GameController runs.
    /// </summary>
    public bool isInEditor;

    private List<Tile> tiles = new List<Tile>();
    private Tile[,] tileMap;

    public void Build(LevelData data)
    {
        this.data = data;
        tileMap = new Tile[data.tiles.GetLength(0), data.tiles.GetLength(1)];
        foreach (var tileData in data.tiles)
        {
            if (tileData == null)
            {
                continue;
            }
            var tile = Instantiate(tilePrefab);
            tile.transform.SetParent(transform);
            tile.Initialize(tileData);
            tiles.Add(tile);
            tileMap[tileData.position.index, tileData.position.height] = tile;
        }
    }

    public IEnumerable<Tile> GetTiles()
    {
        return tiles;
    }

    public Tile GetTile(int index, int height)
    {
        if (index < 0 || index >= tileMap.GetLength(0) || height < 0 || height >= tileMap.GetLength(1))
        {
            return null;
        }
        return tileMap[index, height];
    }

    /// <summary>
    /// Index -1 marks a lane without a record; no marker is placed for it.
    /// </summary>
    public void SpawnRecordMarker(Position position)
    {
        if (position.index < 0)
        {
            return;
        }
        var marker = Instantiate(recordMarkerPrefab, transform);
        var config = ConfigDatabase.Instance.levelConfig;
        marker.transform.position = new Vector3(position.index * config.tileWidth, position.height * config.tileHeight, 0);
    }
}
