/*
 * On start, shrinks this object to 65% scale when the main camera's pixel aspect ratio equals 4:3;
 * any other ratio leaves the scale unchanged.
 */
using System;
using UnityEngine;

public class AspectRatioScaleDown : MonoBehaviour
{
	private void Start()
	{
		float width = Camera.main.pixelWidth;
		float height = Camera.main.pixelHeight;
		float aspectRatio = width / height;
		float comparingAspectRatio = 4.0f / 3.0f;
		Logger.Log(String.Format("W: {0} H: {1}, W/H: {2}", width, height, aspectRatio));

		// For example, 1024x768 divides to the same float as 4f/3f, so it matches.
		if(comparingAspectRatio == aspectRatio)
		{
			Logger.Log("4:3 aspect, scale down music select button");
			transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
		}
	}
}
