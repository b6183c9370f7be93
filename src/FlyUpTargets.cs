/*
 * Tags a UI element with the fly-up type whose sprites FlyUp sends to it.
 */
using UnityEngine;

public class FlyUpTargets : MonoBehaviour
{
	[SerializeField]
	private FlyUpTypes type;

	public FlyUpTypes Type
	{
		get
		{
			return type;
		}
	}
}
