using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

/// <summary>
/// An additional Script to add some extra behaviour to a Button in the Game menu.
/// It provides a central instance and invokes some behaviour to a central call.
/// Other Scripts (such as MenuSystem / MenuPanel / BackButtonController) can subscribe to the 
/// default button onClick to do some additional behaviour or implement there one.
/// </summary>
public class ButtonController : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	//The click sound event with the sound type as parameter.
    public static Action<SoundType> onPlayClickSoundEvent = (SoundType soundType) => { };
    //The general button event with one parameter for the switchOtherPanel behaviour.
	public static Action<bool> onClickEvent = (a) => {};

	//Only invokes the button but doesn't play the sound or set the other panel to false.
	public bool onlySound;
	//The sound played while clicking the button.
    public SoundType soundType = SoundType.GUI_Tap;
	//Enables the tap sound
    public bool tapSound = true;
	//For disabling the other button while a panel is open.
	public bool switchOtherPanel;
	
	//Storing the original interactable state from the button.
	public bool originalInteractable = true;

    private Button button;
	private Button.ButtonClickedEvent buttonClickedEvent;
	private SelectedAnimation atvSelectedAnimation;

	//Overiding the onClick of the Button.
	private void Awake()
	{
		button = gameObject.GetComponent<Button>();
		buttonClickedEvent = new Button.ButtonClickedEvent();

		//Initialize the Android TV Screen selected animation.
	    atvSelectedAnimation = GetComponent<SelectedAnimation>();

		//If the button isn't null, then store the original click event.
		//Link the new one to the event.
		if(button != null)
		{
            buttonClickedEvent = button.onClick;
            button.onClick = new Button.ButtonClickedEvent();
            button.onClick.AddListener(OnClick);
        }

		// Static events keep references to destroyed buttons, so both subscriptions are removed
		// again in OnDestroy.
		onClickEvent += OnClicked;
		//Subscribe to OnClosedEvent to set the button to the proper original status.
		MenuPanel.OnClosedEvent += OnClosedPanel;
	}

	/// <summary>
	/// The onClickEvent gets invoked with the parameter. Setting the button interactability
	/// if switchOtherPanel is true.
	/// </summary>
	private void OnClicked(bool switchOtherPanel)
	{
		if (button != null && switchOtherPanel == true)
		{
			originalInteractable = button.interactable;
			button.interactable = false;
		} else if (button != null)
		{
			button.interactable = originalInteractable;
		}
	}

	//This method adds a new behaviour.
	//The buttons have to be invoked and the eventsystem and the general onClick event have to
	//be called.
	private void OnClick()
	{
		//Check for any scale with zero because this can cause an error in the click event.
		if (transform.localScale.x <= 0 && transform.localScale.x > -1 ||
			transform.localScale.y <= 0 && transform.localScale.y > -1 ||
			transform.localScale.z <= 0 && transform.localScale.z > -1) {
			Logger.LogWarning("Nulla scale!!");
			return;
		}

		//Invoke the button -> it calls the hidden behaviour from the unity button.
		buttonClickedEvent.Invoke();
		//invokes the onClick Event for the all other button.
		if(!onlySound)
		{
			onClickEvent(switchOtherPanel);
		}

		if (tapSound)
		{
			onPlayClickSoundEvent(soundType);
		}
    }

	//The OnClosedPanel changes the interactability of a button to the original states.
	private void OnClosedPanel()
	{
		if(button != null)
		{
			button.interactable = originalInteractable;
		}
	}

	//This method removes all the static actions.
	//This resolves a problem with a null reference exception.
	private void OnDestroy()
	{
		onClickEvent -= OnClicked;
		MenuPanel.OnClosedEvent -= OnClosedPanel;
	}

	/// When the OnSelect method is called this checks the Platform and if it's the Android Box
	/// then plays the animation. If the Animation currently doesn't exist, then creates a new one.
	/// Otherwise the button gets deselected after a frame.
	public void OnSelect(BaseEventData eventData)
	{
		if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV)
		{
			//Create a new Animation if it doesn't currently exist.
			if(atvSelectedAnimation == null) {
				atvSelectedAnimation = gameObject.AddComponent<SelectedAnimation>();
			}	

			atvSelectedAnimation.Activated();
			return;
		}
		// On platforms other than Android TV, the selection is cleared after one frame.
		StartCoroutine(DeselectButton());
	}

	/// <summary>
	/// This Coroutine deselects the current button after a frame. This creates a behaviour such that the 
	/// button can't be reclicked again.
	/// </summary>
	private IEnumerator DeselectButton()
	{
		yield return null;
		EventSystem.current.SetSelectedGameObject(null);
	}

	/// <summary>
	/// This Method gets called when the button isn't getting focused anymore.
	/// It deselects the current animation if the Android TV version is running and if
	/// the current animation isn't null.
	/// </summary>
	public void OnDeselect(BaseEventData eventData)
	{
		if(PlatformChecker.PlatformType == PlatformTypes.AndroidTV && atvSelectedAnimation != null) {
			atvSelectedAnimation.Deactivated();
		}
	}
}
