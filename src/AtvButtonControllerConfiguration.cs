using UnityEngine;

/// <summary>
/// The AtV Button Controller Configuration creates a special behaviour for the Android TV Version for some specific buttons.
/// It enables the properties of the AtV and change the behaviour for starting from the game with an Android box in the
/// MusicSelect Scene.
/// </summary>
public class AtvButtonControllerConfiguration : MonoBehaviour {
	//The deselectedSwitchOtherPanelInAtv enables a behaviour for the Android TV Version. This cancels out the proper opening of a new panel
	//when the bounce animation isn't cancelled properly. It forces the bounce animation to cancel immediately after the proper 
	//amount of time and deselected the button.
	public bool deselectedSwitchOtherPanelInAtv;

	//The button controller from the button we want to change the behaviour in AtV
	private ButtonController buttonController;

	/// <summary>
	/// Needs a ButtonController on the same object when running on Android TV.
	/// </summary>
	private void Awake() {
		//Only apply this when it's the Android TV Version
		if(PlatformChecker.PlatformType != PlatformTypes.AndroidTV) {
			return;
		}
		buttonController = GetComponent<ButtonController>();

		// On Android TV the button can be set to stop locking the other buttons when its panel
		// opens.
		if(deselectedSwitchOtherPanelInAtv && buttonController.switchOtherPanel) {
			buttonController.switchOtherPanel = false;
		}
	}
}
