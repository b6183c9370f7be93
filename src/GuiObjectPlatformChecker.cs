/*
 * Decides on Awake, or whenever Initialize is called again, whether a GUI object is shown. A
 * matching activate precondition shows it; otherwise a matching deactivate precondition hides it;
 * otherwise the enabled and disabled platform lists decide. The result is stored in showGuiObject
 * and applied to activeObject, or to this GameObject when none is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiObjectPlatformChecker : MonoBehaviour 
{
	public List<EnabledPlatformTypes> enabledPlatformTypes = new List<EnabledPlatformTypes>();
	public List<EnabledPlatformTypes> disabledPlatformTypes = new List<EnabledPlatformTypes>();

	[HideInInspector]
	public bool showGuiObject;

	public PreConditionLogic activatePreConditionLogic = PreConditionLogic.None;
	public PreConditionLogic deactivatePreConditionLogic = PreConditionLogic.None;

	public enum PreConditionLogic
	{
		None,
		FreeCheckpointsGranted
	}

	public GameObject activeObject;

	private void Awake()
    {
		Initialize ();
	}

	private void SetActive(bool active)
    {
		showGuiObject = active;
		if (activeObject != null)
        {
			activeObject.SetActive (active);
		}
        else
        {
			gameObject.SetActive (active);
		}
	}

	public void Initialize()
    {
		// Both preconditions read the same free-checkpoints flag; the activate one is tested
		// first, so it wins when both are configured.
		if (IsValidActivePrecondition ()) {
			SetActive (true);

		} 
		else if (IsValidDeactivePrecondition ()) {
			SetActive (false);

		}
        else
        {

			// Each check overwrites showGuiObject and the loop stops at the first valid platform;
			// with an empty list the field keeps its earlier value. Example: list [A, B] on
			// platform B sets false, then true, and stops.
			foreach (EnabledPlatformTypes type in enabledPlatformTypes)
            {
				if ((showGuiObject = EnabledPlatformType.ValidPlatform(type)))
                {
					break;
				}
			}

			// Any matching disabled platform hides the object; the others keep the enabled-list
			// result, or show it when there is no enabled list.
			bool enabledMatch = showGuiObject || enabledPlatformTypes.Count == 0;
			// The loop stops at the first disabled platform that matches, leaving false; with an
			// empty disabled list the enabled-loop result stands unchanged.
			foreach (EnabledPlatformTypes type in disabledPlatformTypes)
            {
				if (!(showGuiObject = enabledMatch && !EnabledPlatformType.ValidPlatform(type)))
                {
					break;
				}
			}

			SetActive(showGuiObject);
		}
	}

	private bool IsValidActivePrecondition()
	{
		if (activatePreConditionLogic == PreConditionLogic.FreeCheckpointsGranted) {
			return SaveManager.Instance.IsFreeCheckpointsGranted ();
		} else {
			return false;
		}
	}

	private bool IsValidDeactivePrecondition()
	{
		if (deactivatePreConditionLogic == PreConditionLogic.FreeCheckpointsGranted) {
			return SaveManager.Instance.IsFreeCheckpointsGranted ();
		} else {
			return false;
		}
	}

}
