using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controller of the menu scene: sets up the save, the daily reset and the menu audio, and opens
/// the main menu when the scene loads.
/// </summary>
public class MenuController : MonoBehaviour
{
    public static MenuController Instance { get; private set; }

    public MenuSystem menuSystem;
    public MainMenuGui mainMenuGui;

    public MenuSystem MenuSystem
    {
        get
        {
            return menuSystem;
        }
    }

    void Awake()
    {
        Instance = this;

        SaveManager.Instance.Init(new SaveDatabase(), ConfigDatabase.Instance);

        // A launch on a new day clears the previous day's challenge before the launch is recorded.
        // With auto sync on, the main menu's sync does both once a newer cloud copy came down.
        if (SaveManager.Instance.AutoSync != CloudSaveAutoSync.On)
        {
            DailyEventController.Instance.ClearOldDailyChallengeProgress();
            SaveManager.Instance.RegisterGameLaunch(DateTime.Now.ToBinary());
        }
    }

    /// <summary>
    /// Waits one frame, so every object of the scene has run its Start first.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        AudioEvents audioEvents = FindObjectOfType<AudioEvents>();
        if (audioEvents != null)
        {
            audioEvents.InitializeMenuAudio();
        }

        menuSystem.guiLayer.OpenPanel(mainMenuGui);

        // Coming back from a stage the screen is still covered.
        ScreenTransition.Instance.UnCover();
    }
}
