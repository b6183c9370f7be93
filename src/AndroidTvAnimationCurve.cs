/*
 * Component that only holds an AnimationCurve edited in the inspector.
 */
using UnityEngine;

public class AndroidTvAnimationCurve : MonoBehaviour {
	public AnimationCurve androidTvAnimationCurve;
}
