/*
 * Base class for menu screens and popups. It holds the MenuSystem it belongs to, forwards button
 * presses to that system's gui and popup layers, and announces opening and closing through two
 * static events. Subclasses override OnOpened and OnWillClose and call the base versions so those
 * events still fire.
 */
using System.Collections;
using UnityEngine;

public class MenuPanel : MonoBehaviour
{
    /// <summary>
    /// Both static events start as empty lambdas, so they can be invoked before anything
    /// subscribes. The sound event receives the button animation count, delay and first-flag.
    /// </summary>
    public static System.Action<int, float, bool> OnOpenedEventForSound = (int a, float b, bool c) => { };
    public static System.Action OnClosedEvent = () => { };

	public GameObject[] initiallySelected;
    public int buttonAnimatonNumber = 3;
    public float buttonAnimatonDelay = 0.25f;
    public bool buttonAnimationFirst = true;

    private Animator animator;
	protected MenuSystem menuSystem;

	/// <summary>
	/// Returns the first listed object that is active in the hierarchy, or null when the list is
	/// missing, empty or has no active entry.
	/// </summary>
	public GameObject InitiallySelected
    {
        get
        {
            if (this.initiallySelected == null || this.initiallySelected.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < this.initiallySelected.Length; i++)
            {
                if (this.initiallySelected[i].activeInHierarchy)
                {
                    return this.initiallySelected[i];
                }
            }

            return null;
        }
    }

    public Animator Animator
    {
        get
        {
            // Looks up the first Animator among the children on first access and caches it.
            if (this.animator == null)
            {
                this.animator = GetComponentInChildren<Animator>();
            }

            return this.animator;
        }
    }

    public MenuSystem MenuSystem
    {
        get
        {
            return this.menuSystem;
        }

        set
        {
            this.menuSystem = value;
        }
    }

    /*
     * Base handling
     */

    public void ButtonOpenScreen(MenuPanel panel)
    {
        this.menuSystem.guiLayer.OpenPanel(panel);
    }

    public void ButtonCloseCurrentScreen()
    {
        this.menuSystem.guiLayer.CloseCurrent();
    }

    public void ButtonOpenPopup(MenuPanel panel)
    {
        this.menuSystem.popupLayer.OpenPanel(panel);
    }

    public void ButtonCloseCurrentPopup()
    {
        this.menuSystem.popupLayer.CloseCurrent();
    }

    public void ButtonBackToPreviousScreen()
    {
        this.menuSystem.guiLayer.OpenPreviousPanel();
    }

    public virtual void OnOpened(Hashtable data)
    {
        OnOpenedEventForSound(this.buttonAnimatonNumber, this.buttonAnimatonDelay, this.buttonAnimationFirst);
    }

    public virtual void OnWillClose()
    {
        MenuPanel.OnClosedEvent();
    }
}
