using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of every test: a fresh temporary data folder (GAME_DATA_PATH), default platform/language settings
/// and a reset engine stand-in; Dispose resets the engine again and deletes the folder.
/// </summary>
public abstract class TestBase : IDisposable
{
    protected readonly string DataPath;

    protected TestBase()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        foreach (string variable in new[] { "GAME_PLATFORM", "GAME_LANGUAGE", "GAME_OFFLINE", "GAME_SCREEN", "GAME_DEVICE", "GAME_DEBUG", "GAME_LOCALE" })
        {
            Environment.SetEnvironmentVariable(variable, null);
        }
        Runner.Reset();
    }

    public virtual void Dispose()
    {
        Runner.Reset();
        try
        {
            Directory.Delete(DataPath, true);
        }
        catch (IOException)
        {
        }
    }
}
