/*
 * Shows and hides a button by cross-fading its animator into the "Show" or "Hide" state over 0.1
 * seconds. Hide also stops the optional particle system.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class IngameMenuButton : MonoBehaviour {
	#region Variables
	public Animator animator;
	public ParticleSystem particles;
	private Button buttonComponent;

	private const string ShowState = "Show";
	private const string HideState = "Hide";
	#endregion

	#region Unity Methods

	void Awake() {
		buttonComponent = GetComponent<Button>();
	}
	#endregion


	#region Public Methods

	public void Show() {
		animator.CrossFade(ShowState, 0.1f);
	}

	public void Hide() {
		animator.CrossFade(HideState, 0.1f);
		if (particles != null) {
			particles.Stop();
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Sets interactable one frame later, using the Button that Awake cached.
	/// </summary>
	IEnumerator SetInteractable(bool interactable) {
		yield return null;
		buttonComponent.interactable = interactable;
	}
	#endregion

}
