using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The tiles of a level, tiles[index, height], with its start, its ends and its tempo. Levels are
/// plain JSON text assets in Resources/Levels: "bpm" and "rows", one string per height from the
/// top row down, one character per index: '.' empty, '#' basic, 'S' start, 'E' end, '^' spike,
/// 'C' checkpoint, 'G' breaking glass, 'g' safe glass, 'o' basic with a point, '$' basic with a
/// coin.
/// </summary>
public class LevelData
{
    public TileData[,] tiles;
    public Position startPosition;
    public List<Position> endPositions = new List<Position>();
    public int bpm = 120;

    public LevelData(int width, int height)
    {
        tiles = new TileData[width, height];
    }

    public static LevelData Load(string levelResource)
    {
        return FromJson(Resources.Load<TextAsset>("Levels/" + levelResource).text);
    }

    public static LevelData FromJson(string json)
    {
        var root = JsonDocument.Parse(json).RootElement;
        var rows = new List<string>();
        foreach (var row in root.GetProperty("rows").EnumerateArray())
        {
            rows.Add(row.GetString());
        }
        int width = 0;
        foreach (var row in rows)
        {
            width = Mathf.Max(width, row.Length);
        }
        var data = new LevelData(width, rows.Count);
        JsonElement bpm;
        if (root.TryGetProperty("bpm", out bpm))
        {
            data.bpm = bpm.GetInt32();
        }
        for (int r = 0; r < rows.Count; r++)
        {
            int height = rows.Count - 1 - r;
            for (int index = 0; index < rows[r].Length; index++)
            {
                data.SetTile(index, height, rows[r][index]);
            }
        }
        return data;
    }

    /// <summary>
    /// Places one tile by its level-file character; Start and End tiles also set the start and
    /// the end positions.
    /// </summary>
    public void SetTile(int index, int height, char symbol)
    {
        TileType type;
        PickupData pickup = null;
        switch (symbol)
        {
            case '#': type = TileType.Basic; break;
            case 'S': type = TileType.Start; break;
            case 'E': type = TileType.End; break;
            case '^': type = TileType.Spike; break;
            case 'C': type = TileType.Checkpoint; break;
            case 'G': type = TileType.GlassBreak; break;
            case 'g': type = TileType.GlassSafe; break;
            case 'o': type = TileType.Basic; pickup = new PickupData(PickupType.Point); break;
            case '$': type = TileType.Basic; pickup = new PickupData(PickupType.Coin); break;
            default: return;
        }
        var position = new Position(index, height);
        tiles[index, height] = new TileData(position, type, pickup);
        if (type == TileType.Start)
        {
            startPosition = position;
        }
        if (type == TileType.End)
        {
            endPositions.Add(position);
        }
    }

    /// <summary>
    /// Pickups of one type on the heights fromHeight to toHeight - 1, over the whole length.
    /// </summary>
    public List<TileData> ListPickups(int fromHeight, int toHeight, PickupType type)
    {
        var result = new List<TileData>();
        foreach (var tile in tiles)
        {
            if (tile != null && tile.pickupData != null && tile.pickupData.type == type
                && fromHeight <= tile.position.height && tile.position.height < toHeight)
            {
                result.Add(tile);
            }
        }
        return result;
    }

    /// <summary>
    /// Checkpoints count from 1 along the level: the first one has value 1, the next one 2.
    /// </summary>
    public int GetCheckpointValue(Position position)
    {
        int value = 0;
        for (int index = 0; index <= position.index && index < tiles.GetLength(0); index++)
        {
            for (int height = 0; height < tiles.GetLength(1); height++)
            {
                if (tiles[index, height] != null && tiles[index, height].type == TileType.Checkpoint)
                {
                    value++;
                }
            }
        }
        return value;
    }
}
