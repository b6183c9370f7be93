/*
 * One button of a MessagePopup. Pointer clicks and submit events both report the button's index to
 * the popup given in Initialize, which must be called before any click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopupButton : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{
    public Button button;
    public Text text;
    public Image ring;

    MessagePopup parentPopup;
    int buttonNumber;

    public void Initialize(MessagePopup popop, int number)
    {
        parentPopup = popop;
        buttonNumber = number;
    }

    /// <summary>
    /// Starts from Unity's default ColorBlock so the unset states keep their defaults. The
    /// highlight and the ring share the pressed color.
    /// </summary>
    public void SetColor(Color normalColor, Color pressedColor)
    {
        var colors = ColorBlock.defaultColorBlock;
        colors.normalColor = normalColor;
        colors.pressedColor = pressedColor;
        colors.highlightedColor = pressedColor;
        button.colors = colors;
        ring.color = pressedColor;
    }

    public void SetText(string text)
    {
        this.text.text = text;
    }

    public void OnSubmit(BaseEventData eventData)
    {
        ButtonClicked();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ButtonClicked();
    }

    private void ButtonClicked()
    {
        parentPopup.ButtonClicked(buttonNumber);
    }
}
