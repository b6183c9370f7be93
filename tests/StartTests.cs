/*
 * Starts the init scene as the app does and checks that it loads the lobby, fires its out trigger,
 * stores an install date and logs the install event only on the first launch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : TestBase
{
    static InitScreen StartInitScene()
    {
        new GameObject("ApplicationController").AddComponent<ApplicationController>();
        return new GameObject("InitScreen").AddComponent<InitScreen>();
    }

    [Fact]
    public void InitSceneLoadsLobbyLogsInstallOnceAndRemovesItself()
    {
        int loaded = -1;
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.buildIndex;
        InitScreen initScreen = StartInitScene();
        Animator animator = initScreen.animator;

        // Unity's == null turns true once the InitScreen is destroyed, so waiting on it confirms
        // the screen removed itself within 5.
        Assert.True(Runner.RunUntil(() => initScreen == null, 5f));
        Assert.Equal((int)Casino.Enums.Scenes.Lobby, loaded);
        Assert.Contains("out", animator.triggerHistory);
        Assert.NotEqual("", PlayerPrefs.GetString("InstallDate", ""));
        var names = PluginManager.Instance.Analytics.Events.Select(e => e.name).ToList();
        Assert.Equal(new[] { "InstalledOn", "launch-on-day-0" }, names);

        // A second launch reads the stored date: no install event again.
        Runner.Reset();
        // The test relies on PlayerPrefs outliving Runner.Reset, so this launch finds InstallDate
        // and logs only the launch event.
        StartInitScene();
        Runner.Run(0.5f);
        Assert.Equal(new[] { "launch-on-day-0" }, PluginManager.Instance.Analytics.Events.Select(e => e.name));
        Assert.Equal(1, PluginManager.Instance.Analytics.Sessions);
    }
}
