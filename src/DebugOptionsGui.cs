/*
 * Debug-mode-only options panel whose buttons reset all saved progress and PlayerPrefs or mark the
 * tutorial as completed.
 */
using UnityEngine;

public class DebugOptionsGui : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(UMU.DebugMode.IsDebug);
    }

    #region Button Handlers
    public void ButtonResetProgress()
	{
		SaveManager.Instance.ResetAllProgress();
		// DeleteAll also clears every other stored preference, such as the daily challenge setup
		// fields and the save name.
		PlayerPrefs.DeleteAll();
	}

	public void ButtonResetAchievements()
	{
		
	}

	public void ButtonSkipTutorial()
	{
		SaveManager.Instance.RegisterTutorialCompleted();
	}

    public void ButtonShowCloudSaveUi()
    {
        
    }
	#endregion
}
