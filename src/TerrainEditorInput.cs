/*
 * Static pointer helpers that use the first touch whenever any touch is present and mouse button 0
 * otherwise; TapEnd counts only the Ended touch phase.
 */
using UnityEngine;

public class TerrainEditorInput 
{
	public static bool TapBegin()
	{
		// mobile, else mouse
		if (Input.touchCount == 0) return Input.GetMouseButtonDown(0);
		if (Input.GetTouch(0).phase == TouchPhase.Began) return true;
		return false;
	}
	
	public static bool TapEnd()
	{
		// mobile, else mouse
		if (Input.touchCount == 0) return Input.GetMouseButtonUp(0);
		if(Input.GetTouch(0).phase == TouchPhase.Ended) return true;
		return false;
	}

	public static Vector3 GetPointerPosition()
	{
		// mobile, else mouse
		if (Input.touchCount == 0) return Input.mousePosition;
		return Input.GetTouch(0).position;
	}
}
