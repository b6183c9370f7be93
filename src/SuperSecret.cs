/*
 * A hidden tap gesture. Each press on this object is recorded as short or long, and when the most
 * recent presses match a fixed pattern, the tutorial is marked completed and the main scene loads
 * with an initialStart flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SuperSecret : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// A press held longer than 0.4 s counts as long (true). For example, a 0.5 s hold records true
	/// and a 0.3 s hold records false.
	/// </summary>
	private const float longTreshold = 0.4f;

	private float downStartedTime;

	private List<bool> taps = new List<bool>();
	/// <summary>
	/// The 12-entry pattern the latest presses must match, where true means a long press.
	/// </summary>
	private List<bool> skip = new List<bool>{false, false, false, true, false, true, false, false, false, true, true, false};

	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log("Down");
		this.downStartedTime = Time.time;
	}

    public void OnPointerUp(PointerEventData eventData)
    {
    	Debug.Log("Up " + (Time.time - downStartedTime));
    	taps.Add(Time.time - downStartedTime > longTreshold);
    	this.Check();
    }

    private void Check()
    {
    	if (IsTailing(taps, skip))
	    {
	    	SaveManager.Instance.RegisterTutorialCompleted();
	        Hashtable data = new Hashtable();
	        data["initialStart"] = true;

        	SceneLoader.LoadLevel(Scene.Main, false, data);
	   	}
    }

    /// <summary>
    /// True when taps ends with skip. E.g. 15 taps whose last 12 equal skip match.
    /// </summary>
    private bool IsTailing(List<bool> taps, List<bool> skip)
	{
		int tapCount = taps.Count;
		int skipCount = skip.Count;
		if (tapCount < skipCount)
		{
	    	return false;
	 	}

		// Compares from the end backwards. With i = 1, skip[skipCount-1] is checked against the
		// newest tap, and the loop continues until all of skip has been compared.
		for (int i = 1; i <= skip.Count; i++)
		{
			if (skip[skipCount-i] != taps[tapCount-i])
			{
				return false;
			}
		}
		return true;
	}
}
