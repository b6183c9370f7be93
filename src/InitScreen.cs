/*
 * Splash screen that survives the scene change. After one second it loads the Lobby with an
 * initialStart flag. When the Lobby finishes loading, it waits half a second, fires the animator's
 * "out" trigger and then destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitScreen : MonoBehaviour
{
    public const float comeInAnimLenght = 1.0f;
    public const float goOutAnimLenght = 0.5f;

    public const float waitBeforeGoOut = 0.5f;
    public const float waitBeforeMainMenu = 1f;

    public const string goOutTrigger = "out";

    public Animator animator;

    private void Start()
    {
        // Subscribing before the load starts lets the callback see the Lobby load. OnDestroy
        // removes the handler so the static event no longer calls this destroyed object.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;

        StartCoroutine(LoadLevelAfter(waitBeforeMainMenu));

        // Keeping the object across the scene load lets GoOutAfter run and the exit animation play
        // in the Lobby.
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    private IEnumerator LoadLevelAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data["initialStart"] = true;
        SceneLoader.LoadLevel((int)Casino.Enums.Scenes.Lobby, false, data);
    }

    private void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == (int)Casino.Enums.Scenes.Lobby)
        {
            StartCoroutine(GoOutAfter(waitBeforeGoOut));
        }
    }

    private IEnumerator GoOutAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        animator.SetTrigger(goOutTrigger);

        // With a 0.5 s exit animation, the object is destroyed 0.6 s after the trigger, once the
        // animation has finished.
        Destroy(gameObject, goOutAnimLenght + 0.1f);
    }

}
