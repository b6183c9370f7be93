using UnityEngine;

public class TerrainEditorInput 
{
	public static bool TapBegin()
	{
		// mobile
		if (Input.GetTouch(0).phase == TouchPhase.Began) return true;
		return false;
	}
	
	public static bool TapEnd()
	{
		// mobile
		if(Input.GetTouch(0).phase == TouchPhase.Ended) return true;
		return false;
	}

	public static Vector3 GetPointerPosition()
	{
		// mobile
		return Input.GetTouch(0).position;
	}
}
