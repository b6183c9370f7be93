/*
 * Draws a points bar with "current/total" text and star sliders that act as threshold markers.
 * SetStarValue places each marker, and SetTotalPointsProgresss lights every star whose marker the
 * progress has reached.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {

	public TextMeshProUGUI progressText;
	public Slider progressSlider;
	public Slider[] starSliders;
	public Image[] starFullImages;
	public Action<int> onLightUpStarsEvent = a => { };

	public void SetTotalPointsProgresss(int current, int total, bool lightUpStars = true) {
		progressText.text = current + "/" + total;
		// InverseLerp clamps the result to 0..1, so overshooting points still fill the bar
		// exactly.
		float progress = Mathf.InverseLerp(0, total, current);
		progressSlider.value = progress;
		for (int i = 0; i < starSliders.Length; i++) {
			// The event fires only when a star goes from hidden to lit. Passing lightUpStars false
			// hides all stars.
			if (lightUpStars && progress >= starSliders[i].value) {
				if(!starFullImages[i].gameObject.activeSelf) {
					onLightUpStarsEvent(i);
				}
				starFullImages[i].gameObject.SetActive(true);
			} else {
				starFullImages[i].gameObject.SetActive(false);
			}
		}
	}

	public void SetStarValue(int index, int count, int total) {
		float progress = Mathf.InverseLerp(0, total, count);
		starSliders[index].value = progress;
	}
}
