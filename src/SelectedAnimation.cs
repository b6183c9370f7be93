using UnityEngine;
using System.Collections;

/// <summary>
/// The Selected Animation is only used for the Android TV Version and creates a
/// bounce animation in loop when the button is in focus of the Android Box.
/// </summary>
public class SelectedAnimation : MonoBehaviour {
	//Alle children of the button will be moved to the new root for changing the proper preposition.
	private static string rootObjectName = "Root";
	//All the status of the animation
	private bool selected;
	private float timer;

	//The animation curve used for the animation
	private AnimationCurve curve;
	//The new root for moving the proper position of the animation.
	private GameObject rootGameObject;

	//A static access to the selected Animation. It creates a behaviour that forces that the animation is 
	//only on that button.
	private static SelectedAnimation selectedAnimation;

	//Prepare the animation.
	private void Awake() {
		//Check if the button has an image in children for setting some properties of this.
		RectTransform orignalImage = null;
		// The new root only copies the anchored position when the button has exactly one child.
		if(transform.childCount == 1) {
			orignalImage = transform.GetChild(0).GetComponent<RectTransform>();
		}

		//Creates the new root for the animation.
		rootGameObject = new GameObject(rootObjectName);
		// Children are moved under the root only when the animation is activated, so the button's
		// own scale is never changed.
		rootGameObject.transform.parent = transform;
		rootGameObject.transform.localPosition = Vector3.zero;
		RectTransform newRectTransform = rootGameObject.AddComponent<RectTransform>();

		//Set the image page on the transform for the new Root.
		if(orignalImage != null) {
			newRectTransform.anchoredPosition = orignalImage.anchoredPosition;
		}

		//Get the proper animation curve from the Resources.
		var curveAsset = Resources.Load<AndroidTvAnimationCurve>("Android TV Animation Curve");
		// Without the resource, curve stays null and Update throws once the button is selected.
		if(curveAsset != null) {
			curve = curveAsset.androidTvAnimationCurve;
		}
	}

	//Play the animation when the button is selected and the device is an Android TV.
	private void Update() {
		if(!selected || PlatformChecker.PlatformType != PlatformTypes.AndroidTV) {
			return;
		}

		//Calculate the animation curve and apply it to the scale.
		float time = Time.unscaledTime - timer;
		// The curve adds to a base scale of 1, so a curve value of 0.1 gives a scale of 1.1.
		Vector3 scale = new Vector3(curve.Evaluate(time), curve.Evaluate(time), 1.0f) + Vector3.one;
		scale.z = 1.0f;

		//Apply the scaling to the root.
		rootGameObject.transform.localScale = scale;

		//Calculate the animation when it needs to start again.
		if(time >= 1.0f) {
			// The loop restarts once one second has passed, so only the first second of the curve
			// is used.
			timer = Time.unscaledTime;
		}

		//If this animation hasn't the static access, then de-activated this animation.
		if(selectedAnimation != this) {
			Deactivated();
		}
	}

	/// <summary>
	/// This method sets all the children from a GameObject moved from the old to the new parent.
	/// The scaling anchor is saved and applied for not changing this after the changing of the root.
	/// </summary>
	/// <param name="oldParent">The old parent where the children are getting changed.</param>
	/// <param name="newParent">The new parent where the children are getting changed.</param>
	private void SetParent(GameObject oldParent, GameObject newParent) {
		Transform[] allChildren = oldParent.GetComponentsInChildren<Transform>();
		foreach(var child in allChildren) {
			// Only direct children are moved, and the root itself is skipped. Their local scale is
			// put back after the move.
			if(child.name.Equals(rootObjectName) || child.parent != oldParent.transform) {
				continue;
			}
			Vector3 scaleRoot = child.localScale;
			child.SetParent(newParent.transform);
			child.localScale = scaleRoot;
		}
	}

	/// <summary>
	/// Calls the Active Coroutine for setting this animation as the Active
	/// animation.
	/// </summary>
	public void Activated() {
		StartCoroutine(Active());
	}

	/// <summary>
	/// Coroutine waits one frame to let all the other animation run in the proper order.
	/// One frame is enough to run all the other deactivated method from another button animation.
	/// It deactivates the out set other selected button. It moves all the children to the new root
	/// and scales them back to normal so no changes in the scaling happen.
	/// Additional the whole animation process with bounce gets reseted so the animation looks the same
	/// on all buttons.
	/// It sets this as the selected animation button.
	/// </summary>
	private IEnumerator Active() {
		// Waiting one frame lets the previous button's deselect run first, before this button
		// takes the static slot.
		yield return null; //Wait one frame

		//Deactivate the old selected button.
		if(selectedAnimation != null) {
			selectedAnimation.Deactivated();
		}

		//Activate this SelectedAnimation button as the Active media.
		selectedAnimation = this;
		//Move the children over.
		SetParent(gameObject, rootGameObject);

		//Resets all the timer and gets the animation running again.
		timer = Time.unscaledTime;
		selected = true;
	}

	/// <summary>
	/// Deactivates the running animation.
	/// It resets the scale and move back all children to the parent.
	/// </summary>
	public void Deactivated() {
		selected = false;
		rootGameObject.transform.localScale = Vector3.one;
		SetParent(rootGameObject, gameObject);
		selectedAnimation = null;
	}
}
