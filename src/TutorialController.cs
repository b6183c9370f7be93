using UnityEngine;
using SmartLocalization;

/// <summary>
/// Guides one tutorial section: its title and message on the in-game panel and its popup at the
/// first try. Winning the last section completes the tutorial.
/// </summary>
public class TutorialController : MonoBehaviour
{
    private int sectionNumber;

    public void Initialize(int sectionNumber)
    {
        this.sectionNumber = sectionNumber;
        var ingameGui = FindObjectOfType<IngameGui>();
        ingameGui.ShowTutorialStageInfo(LanguageManager.Instance.GetTextValue("Tutorial.Title." + sectionNumber));
        ingameGui.SetTutorialMessage(LanguageManager.Instance.GetTextValue("Tutorial.Message." + sectionNumber));
        if (!GameController.Instance.IsRestarted)
        {
            GameGuiController.Instance.ShowTutorialPopupGui(sectionNumber);
        }
        GameController.Instance.onGameEnded += OnGameEnded;
    }

    private void OnGameEnded(bool success)
    {
        if (success && sectionNumber == ConfigDatabase.Instance.tutorialConfig.lastTutorial)
        {
            SaveManager.Instance.RegisterTutorialCompleted();
        }
    }
}
