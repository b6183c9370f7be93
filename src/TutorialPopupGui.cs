using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Popup explaining one tutorial step ("tutorialSection"); closing it tells the opener
/// ("callback") so input comes back.
/// </summary>
public class TutorialPopupGui : MenuPanel
{
    public Text message;

    private GameGuiController callback;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        callback = (GameGuiController)data["callback"];
        message.text = LanguageManager.Instance.GetTextValue("Tutorial.Popup." + (int)data["tutorialSection"]);
    }

    public override void OnWillClose()
    {
        base.OnWillClose();
        callback.PopupClosed();
    }
}
