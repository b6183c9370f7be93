/*
 * Shows a message with an icon and up to as many buttons as the buttons array holds, all
 * configured from a MessageData passed under MessageDataString. OnOpened activates the first
 * maxButtons PopupButtons, gives each its index and moves the button row to a preset height.
 * Clicks come back through ButtonClicked, which only forwards the index to the caller's callback
 * and leaves closing the popup to the caller.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Popup with variable number (0 to 3) controlled by ButtonClicked
/// </summary>
public class MessagePopup : MenuPanel
{
    public const string MessageDataString = "messageData";

    public float[] buttonsPositions;
    public Image icon;
    public Text message;
    public PopupButton[] buttons;
    public RectTransform buttonsContainer;
    public IconEntry[] iconTypes;

    MessageData messageData;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);

        // The data must hold a MessageData under this key. Its buttonColors and buttonTexts need
        // an entry for every button shown.
        messageData = data[MessageDataString] as MessageData;

        SetupIcon(messageData.icon);

        for (int i = 0; i < buttons.Length; ++i)
        {
            if (i < messageData.maxButtons)
            {
                buttons[i].gameObject.SetActive(true);
                buttons[i].Initialize(this, i);
                // Gray is the normal color, and the caller's color is used for the pressed and
                // highlighted states.
                buttons[i].SetColor(Database.Instance.GetColor(ColorType.ButtonGray), messageData.buttonColors[i]);
                buttons[i].SetText(messageData.buttonTexts[i]);
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }

        // buttonsPositions needs one vertical offset per button count; for example 2 buttons uses
        // buttonsPositions[1]. With no buttons there is nothing to place.
        if (messageData.maxButtons > 0)
        {
            buttonsContainer.localPosition = new Vector3(buttonsContainer.localPosition.x, buttonsPositions[messageData.maxButtons - 1]);
        }
        message.text = messageData.message;
    }

    public void ButtonClicked(int buttonNumber)
    {
        messageData.onButtonPressed(buttonNumber);
    }

    /// <summary>
    /// Uses the sprite of the matching IconEntry. If several entries match, the last one wins; if
    /// none match, the previous sprite stays.
    /// </summary>
    void SetupIcon(IconType iconType)
    {
        foreach(var entry in iconTypes)
        {
            if (entry.icon == iconType)
            {
                this.icon.sprite = entry.sprite;
            }
        }
    }

    public class MessageData
    {
        public IconType icon;
        public string message;
        public int maxButtons;
        public Color[] buttonColors;
        public string[] buttonTexts;
        public Action<int> onButtonPressed;
    }

    [Serializable]
    public class IconEntry
    {
        public IconType icon;
        public Sprite sprite;
    }

    public enum IconType
    {
        Info,
        Question,
        Alert,
        Coins,
        Wifi,
        Message
    }
}
