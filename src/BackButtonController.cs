/*
 * Turns the Back input event into a click on this object's Button. Each instance registers with
 * the input controller on Start and unregisters on destroy. Back is ignored while the waiting
 * blocker is active, and while a popup is open unless the priority reaches Popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

using Object = UnityEngine.Object;

[RequireComponent(typeof(Button))]
public class BackButtonController : MonoBehaviour, IInputListener
{
    public BackPriority priority = BackPriority.Normal;

    // block double clicks
    private const float delay = 0.4f;
    /// <summary>
    /// Static, so the 0.4 second window is shared by every back button: one press clicks at most
    /// one of them.
    /// </summary>
    private static float lastClickTime;

    private Button button;
    private MenuPanel panel;

    private void Start()
    {
        InputController.Instance.AddInputListener(this);

        button = GetComponent<Button>();
        panel = GetComponentInParent<MenuPanel>();
    }

    private void OnDestroy()
    {
        InputController.Instance.RemoveInputListener(this);
    }

    public void InputOccured(InputEventType inputType)
    {
        //Check for waiting Blocker.
        if(WaitingBlocker.Instance.IsWaiting) {
            return;
        }

        bool popupOpen = ExistsPopup();
        if(inputType == InputEventType.Back && button != null && gameObject.activeInHierarchy)
        {
            // With no popup open any priority passes; the timestamp updates even when the button
            // isn't interactable.
            if(popupOpen && priority >= BackPriority.Popup || !popupOpen)
            {
                if(Time.unscaledTime < lastClickTime + delay)
                    return;

                lastClickTime = Time.unscaledTime;

                if(button.interactable)
                    button.onClick.Invoke();
            }
        }
    }

    private bool ExistsPopup()
    {
        return panel.MenuSystem.popupLayer.CurrentlyOpen != null;
    }
}
