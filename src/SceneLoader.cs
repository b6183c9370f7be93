using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index and hands the given data to the loaded scene: it is kept in Data
/// before the load, and sent to the new scene's objects as OnLevelDataSet once it is built. With
/// showLoading the Loading scene comes first and the target is loaded from there.
/// </summary>
public static class SceneLoader
{
    public const string DailyChallengeData = "dailyChallenge";
    public const int DAILYEVENT_INDEX = (int)Scene.Game;

    private static int targetIndex;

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
        targetIndex = index;

        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(showLoading ? (int)Scenes.Loading : index);
    }

    private static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        // The Loading scene is up: now the target.
        if (scene.buildIndex != targetIndex)
        {
            SceneManager.LoadScene(targetIndex);
            return;
        }

        SceneManager.sceneLoaded -= OnSceneLoaded;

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
}
