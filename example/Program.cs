using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part for the first scene (Init) and runs frames until InitScreen has
/// loaded the Lobby, played its out animation and removed itself.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Console.WriteLine("Saved data: " + Application.persistentDataPath);
        Console.WriteLine("Stored install date: " + PlayerPrefs.GetString("InstallDate", "(none)"));
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: build index " + scene.buildIndex);

        // The Init scene's objects.
        PluginManager plugins = PluginManager.Instance;
        new GameObject("ApplicationController").AddComponent<ApplicationController>();
        InitScreen initScreen = new GameObject("InitScreen").AddComponent<InitScreen>();
        Animator animator = initScreen.animator;

        bool done = Runner.RunUntil(() => initScreen == null, 10f);
        Console.WriteLine("InitScreen triggers: " + string.Join(", ", animator.triggerHistory));
        Console.WriteLine(done ? "InitScreen destroyed after the Lobby loaded" : "InitScreen still there after 10 s");
        Console.WriteLine("Analytics sessions: " + plugins.Analytics.Sessions);
        Console.WriteLine("Install date now: " + PlayerPrefs.GetString("InstallDate", "(none)"));
        return done ? 0 : 1;
    }
}
