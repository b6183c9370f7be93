/*
 * Tells the player how many coins are missing and offers two ways to get them: the daily challenge
 * or the store. The opener passes the shortfall under DifferenceData and may add NeedsBackground.
 * When that key is present, the game background is switched on before this popup closes and the
 * next panel opens. The daily challenge button opens difficulty selection when today's challenge
 * has no difficulty yet; otherwise it covers the screen and loads the daily event scene with
 * today's data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class NotEnoughCoinsPopup : MenuPanel
{
    public const string DifferenceData = "difference";
    public const string NeedsBackground = "EnableBackground";
    public DifficutlySelectGui difficultySelectGui;
    public StoreGui storeGui;
    public Text messageText;
    public Text dailyChallengePercent;

    bool needsBackground;

    /// <summary>
    /// Static, so other code can read it without an instance. OnWillClose clears it.
    /// </summary>
    public static bool isNotEnoughOpen = false;

    public override void OnWillClose()
    {
        base.OnWillClose();

        isNotEnoughOpen = false;
    }

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        // This must be a boxed int. ContinuePopup passes the number of coins still needed, for
        // example 20.
        int difference = (int)data[DifferenceData];

        string message = string.Format(LanguageManager.Instance.GetTextValue("Slotmachine.Popup.DontHaveCoins.Message"), difference);
        messageText.text = message;

        int dailyChallengePercentage = SaveManager.Instance.GetDailyChallengePercentage();
        dailyChallengePercent.text = dailyChallengePercentage.ToString() + "%";

        // Only the presence of the key counts, so passing false also turns the background on.
        if (data.ContainsKey(NeedsBackground))
        {
            needsBackground = true;
        }
        else
        {
            needsBackground = false;
        }
    }

    public void ButtonDailyChallengePressed()
    {
        AnalyticsManager.LogEvent(AnalyticsEvents.DailyChallengePressed);

        DailyChallengeData dailyChallengeData = DailyEventController.Instance.GetDailyChallengeDataForToday();
        if (dailyChallengeData.difficulty == DailyChallengeDifficulty.Unselected)
        {
            SelectDailyChallengeDifficulty();
            return;
        }
        else
        {
            BeginDailyChallenge(dailyChallengeData);
        }
    }

    private void SelectDailyChallengeDifficulty()
    {
        // The background is switched on before the popup closes, so the panel that opens next has
        // it.
        if (needsBackground)
        {
            GameGuiController.Instance.SetBackground(true);
        }
        MenuSystem.popupLayer.CloseCurrent();
        MenuSystem.guiLayer.OpenPanel(difficultySelectGui, null);
    }

    private void BeginDailyChallenge(DailyChallengeData dailyChallengeData)
    {
        ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
        StartCoroutine(LoadLevelAfter(dailyChallengeData, ScreenTransition.Instance.transitionTime));
    }

    private IEnumerator LoadLevelAfter(DailyChallengeData dailyChallengeData, float seconds)
    {
        // Waits for the cover animation, then passes today's challenge to the scene under
        // SceneLoader.DailyChallengeData.
        yield return new WaitForSeconds(seconds);
        var data = new Hashtable();
        data[SceneLoader.DailyChallengeData] = dailyChallengeData;

        SceneLoader.LoadLevel(SceneLoader.DAILYEVENT_INDEX, true, data);
    }

    public void ButtonStorePressed()
    {
        if (needsBackground)
        {
            GameGuiController.Instance.SetBackground(true);
        }
        MenuSystem.popupLayer.CloseCurrent();
        MenuSystem.guiLayer.OpenPanel(storeGui, null);
    }
}
