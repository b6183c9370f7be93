using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineTests : TestBase
{
    private class Probe : MonoBehaviour
    {
        public static List<string> log = new List<string>();
        private void Awake() => log.Add("Awake");
        private void OnEnable() => log.Add("OnEnable");
        private void Start() => log.Add("Start");
        private void Update() => log.Add("Update");
        private void OnDisable() => log.Add("OnDisable");
        private void OnDestroy() => log.Add("OnDestroy");
    }

    private class Waiter : MonoBehaviour
    {
        public bool done;

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(1f);
            done = true;
        }
    }

    [Fact]
    public void LifecycleRunsInEngineOrder_AndDestroyedEqualsNull()
    {
        Probe.log.Clear();
        GameObject go = new GameObject("probe");
        go.SetActive(false);
        Probe p = go.AddComponent<Probe>();
        Assert.Empty(Probe.log);

        go.SetActive(true);
        Runner.Tick();
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update" }, Probe.log);

        Object.Destroy(go);
        Assert.True(p != null);
        Runner.Tick();
        Assert.True(p == null);
        Assert.Equal(new[] { "OnDisable", "OnDestroy" }, Probe.log.GetRange(5, 2));
    }

    [Fact]
    public void WaitForSeconds_FollowsScaledTime()
    {
        Waiter w = new GameObject("w").AddComponent<Waiter>();
        Time.timeScale = 0f;
        Runner.Run(2f);
        Assert.False(w.done);

        Time.timeScale = 1f;
        Runner.Run(1.1f);
        Assert.True(w.done);
    }

    [Fact]
    public void LoadScene_KeepsOnlyDontDestroyOnLoad_AndReportsBuildIndex()
    {
        GameObject kept = new GameObject("kept");
        Object.DontDestroyOnLoad(kept);
        GameObject dropped = new GameObject("dropped");
        int loaded = -1;
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.buildIndex;
        SceneManager.RegisterScene(3, () => new GameObject("built"));

        SceneManager.LoadScene(3);
        Assert.Equal(-1, loaded);
        Runner.Tick();

        Assert.Equal(3, loaded);
        Assert.True(kept != null);
        Assert.True(dropped == null);
        Assert.NotNull(GameObject.Find("built"));
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }
}
