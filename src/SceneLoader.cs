using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index and hands the given data to the loaded scene: it is kept in Data
/// before the load, and sent to the new scene's objects as OnLevelDataSet after it. With
/// showLoading the Loading scene is shown for a frame before the target loads.
/// </summary>
public static class SceneLoader
{
    public const string DailyChallengeData = "dailyChallenge";
    public const int DAILYEVENT_INDEX = 3;

    /// <summary>
    /// Data of the last load, null when none was given.
    /// </summary>
    public static Hashtable Data { get; private set; }

    public static void LoadLevel(Scene scene)
    {
        LoadLevel((int)scene, false, null);
    }

    public static void LoadLevel(Scene scene, Hashtable data)
    {
        LoadLevel((int)scene, false, data);
    }

    public static void LoadLevel(Scene scene, bool showLoading, Hashtable data)
    {
        LoadLevel((int)scene, showLoading, data);
    }

    public static void LoadLevel(int index)
    {
        LoadLevel(index, false, null);
    }

    public static void LoadLevel(int index, Hashtable data)
    {
        LoadLevel(index, false, data);
    }

    public static void LoadLevel(int index, bool showLoading, Hashtable data)
    {
        Data = data;

        if (showLoading)
        {
            SceneManager.LoadScene((int)Scenes.Loading);

            // The Loading scene stays up for one frame; this object survives it to load the target.
            GameObject loader = new GameObject("SceneLoader");
            Object.DontDestroyOnLoad(loader);
            loader.AddComponent<Loader>().StartCoroutine(LoadAfterFrame(loader, index));
        }
        else
        {
            Load(index);
        }
    }

    private static IEnumerator LoadAfterFrame(GameObject loader, int index)
    {
        yield return null;
        Object.Destroy(loader);
        Load(index);
    }

    private static void Load(int index)
    {
        SceneManager.LoadScene(index);

        if (Data == null)
        {
            return;
        }

        // Each object of the new scene gets the data once, after its Awake and before its Start.
        HashSet<GameObject> receivers = new HashSet<GameObject>();
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (receivers.Add(behaviour.gameObject))
            {
                behaviour.gameObject.SendMessage("OnLevelDataSet", Data, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Runs the coroutine that loads the target after the Loading scene.
    /// </summary>
    private class Loader : MonoBehaviour
    {
    }
}
