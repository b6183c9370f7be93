using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Content read from Resources/Config/database.json in Awake, which also sets Instance: the level
/// packs, the characters in carousel order (Blob, the free default, first) and a colour for each
/// ColorType.
/// </summary>
public class Database : MonoBehaviour
{
    public static Database Instance { get; private set; }

    public LevelPack[] levelPacks;
    CharacterEntry[] characters;
    Dictionary<ColorType, Color> colors = new Dictionary<ColorType, Color>();

    void Awake()
    {
        Instance = this;

        var options = new JsonSerializerOptions { IncludeFields = true };
        options.Converters.Add(new JsonStringEnumConverter());
        var root = JsonDocument.Parse(Resources.Load<TextAsset>("Config/database").text).RootElement;
        levelPacks = root.GetProperty("levelPacks").Deserialize<LevelPack[]>(options);
        characters = root.GetProperty("characters").Deserialize<CharacterEntry[]>(options);

        // Colours are stored as "#RRGGBB".
        foreach (var entry in root.GetProperty("colors").Deserialize<Dictionary<ColorType, string>>(options))
        {
            var hex = entry.Value.TrimStart('#');
            colors[entry.Key] = new Color(int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f,
                int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f,
                int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f, 1f);
        }
    }

    public CharacterEntry[] GetAllCharacters()
    {
        return characters;
    }

    public Color GetColor(ColorType type)
    {
        return colors[type];
    }
}
