using UnityEngine;
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Keeps the SaveData in save.json under Application.persistentDataPath: read when created (or an
/// empty save when there is no file), written on Save.
/// </summary>
public class SaveDatabase
{
    static readonly JsonSerializerOptions options = CreateOptions();

    SaveData saveData;

    public SaveData SaveData
    {
        get
        {
            return saveData;
        }
    }

    string FilePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "save.json");
        }
    }

    public SaveDatabase()
    {
        saveData = ReadFromDisk();
    }

    static JsonSerializerOptions CreateOptions()
    {
        // Player/SelectedMusic are getter-only aliases of player/selectedMusic, so read-only
        // properties are left out of the file.
        var jsonOptions = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true, WriteIndented = true };
        jsonOptions.Converters.Add(new JsonStringEnumConverter());
        return jsonOptions;
    }

    SaveData ReadFromDisk()
    {
        if (!File.Exists(FilePath))
        {
            return new SaveData();
        }

        return JsonSerializer.Deserialize<SaveData>(File.ReadAllText(FilePath), options);
    }

    public void Save()
    {
        File.WriteAllText(FilePath, JsonSerializer.Serialize(saveData, options));
    }

    /// <summary>
    /// Hands the save file to the platform cloud save, which keeps the newer of the file and the
    /// cloud copy; on success SaveData is read again from the file, so the last Save is what
    /// syncs.
    /// </summary>
    public void Syncronize(Action<bool> onDone)
    {
        PluginManager.Instance.CloudSave.Sync(FilePath, (bool success) =>
        {
            if (success == true)
            {
                saveData = ReadFromDisk();
            }

            onDone(success);
        });
    }

    /// <summary>
    /// Replaces the save in memory and on disk with an empty one.
    /// </summary>
    public void CreateEmptySaveOnDisk()
    {
        saveData = new SaveData();
        Save();
    }
}
