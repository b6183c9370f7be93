/*
 * Daily challenge difficulty panel. On open it shows the player's coin total and each difficulty's
 * coin reward. A difficulty button stores the choice, fetches today's challenge data and covers
 * the screen, then loads the daily event scene once the transition time has passed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DifficutlySelectGui : MenuPanel
{
	public Text coinsText;
	public Text easyCoins;
	public Text mediumCoins;
	public Text hardCoins;




	public override void OnOpened(System.Collections.Hashtable data)
	{
		base.OnOpened(data);
		RefreshCoins();
		easyCoins.text = "+" + ConfigDatabase.Instance.dailyCoinsConfig.easyCoins;
		mediumCoins.text = "+" + ConfigDatabase.Instance.dailyCoinsConfig.mediumCoins;
		hardCoins.text = "+" + ConfigDatabase.Instance.dailyCoinsConfig.hardCoins;
		// Clears the shared not-enough-coins flag each time this panel opens.
		NotEnoughCoinsPopup.isNotEnoughOpen = false;
	}

	public override void OnWillClose()
	{
		base.OnWillClose();
	}

	public void ButtonEasySelected()
	{
		BeginDailyChallenge(DailyChallengeDifficulty.Easy);
	}

	public void ButtonMediumSelected()
	{
		BeginDailyChallenge(DailyChallengeDifficulty.Medium);
	}

	public void ButtonHardSelected()
	{
		BeginDailyChallenge(DailyChallengeDifficulty.Hard);
	}

	private void BeginDailyChallenge(DailyChallengeDifficulty difficulty)
	{
		// The difficulty is saved before today's challenge data is requested.
		SaveManager.Instance.SetDailyChallengeDifficulty(difficulty);
		DailyChallengeData dailyChallengeData = DailyEventController.Instance.GetDailyChallengeDataForToday();

		ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
		// Waits the transition's duration so the scene load starts only after the cover animation
		// has had its time.
		StartCoroutine(LoadLevelAfter(dailyChallengeData, ScreenTransition.Instance.transitionTime));
		// Logs event names such as DailyDifficulty_Hard, built from the enum name.
		AnalyticsManager.LogEvent("DailyDifficulty_" + difficulty.ToString());
    }

	private void RefreshCoins()
	{
		coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
	}

	private IEnumerator LoadLevelAfter(DailyChallengeData dailyChallengeData, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Hashtable data = new Hashtable();
		data[SceneLoader.DailyChallengeData] = dailyChallengeData;
		
		// The game scene receives the challenge through the "dailyChallenge" key.
		SceneLoader.LoadLevel(SceneLoader.DAILYEVENT_INDEX, true, data);
	}
	
}
