using System;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// A scene's two panel layers (screens and popups) and the message dialogs shown on the popup
/// layer.
/// </summary>
public class MenuSystem : MonoBehaviour
{
    public PanelManager guiLayer;
    public PanelManager popupLayer;
    public MessagePopup messagePopup;

    /// <summary>
    /// Opens the message popup with up to three buttons; onButtonPressed gets the button index and
    /// closes the popup itself.
    /// </summary>
    public void ShowPopupMessage(MessagePopup.IconType icon, string message, int maxButtons, Color[] buttonColors, string[] buttonTexts, Action<int> onButtonPressed)
    {
        MessagePopup.MessageData messageData = new MessagePopup.MessageData();
        messageData.icon = icon;
        messageData.message = message;
        messageData.maxButtons = maxButtons;
        messageData.buttonColors = buttonColors;
        messageData.buttonTexts = buttonTexts;
        messageData.onButtonPressed = onButtonPressed;

        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data[MessagePopup.MessageDataString] = messageData;
        popupLayer.OpenPanel(messagePopup, data);
    }

    /// <summary>
    /// Tells that the internet is not reachable. The waiting blocker shown for the check goes down,
    /// so the dialog can be answered.
    /// </summary>
    public void ShowNoConnectionDialog()
    {
        WaitingBlocker.Instance.HideWaitingBlocker();

        string message = LanguageManager.Instance.GetTextValue("Popup.NoConnection.Message");
        string ok = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
        ShowPopupMessage(MessagePopup.IconType.Wifi, message, 1, new Color[] { Color.green }, new string[] { ok }, delegate (int button)
        {
            popupLayer.CloseCurrent();
        });
    }

    /// <summary>
    /// Asks for a rating; Yes opens the store page. Either answer stops the question for good.
    /// </summary>
    public void ShowRateItDialog()
    {
        string message = LanguageManager.Instance.GetTextValue("Popup.RateIt.Message");
        string yes = LanguageManager.Instance.GetTextValue("Popup.Generic.Yes");
        string no = LanguageManager.Instance.GetTextValue("Popup.Generic.No");
        ShowPopupMessage(MessagePopup.IconType.Question, message, 2, new Color[] { Color.green, Color.red }, new string[] { yes, no }, delegate (int button)
        {
            SaveManager.Instance.SetRateItSuppressed(true);
            popupLayer.CloseCurrent();

            if (button == 0)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
            }
        });
    }
}
