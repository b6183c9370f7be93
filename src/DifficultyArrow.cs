/*
 * Swaps in a new difficulty label: the arrow goes to the Outside state, the text and every arrow
 * image take the new color, then it switches instantly to ComeIn. If the previous show began less
 * than animationTime ago the exit blends over 0.1 s and the content waits 0.3 s; otherwise both
 * happen within one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyArrow : MonoBehaviour
{
	public float animationTime;

	public Text difficultyText;
	public Image[] arrowImages;
	public Animator animator;
	/// <summary>
	/// Time of the last show; it starts at 0, so a call in the first animationTime seconds of play
	/// takes the blended path.
	/// </summary>
	float showStartTime;

	private const string OutsideState = "Outside";
	private const string ComeInState = "ComeIn";

	public void ShowDifficulty(string text, Color color)
	{
		StartCoroutine(ShowDifficultyCoroutine(text, color));
	}

	private IEnumerator ShowDifficultyCoroutine(string text, Color color)
	{
		if(Time.time - showStartTime < animationTime)
		{
			animator.CrossFade(OutsideState, 0.1f, 0);
			yield return new WaitForSeconds(0.3f);
		}
		else
		{
			animator.CrossFade(OutsideState, 0, 0);
			yield return null;
		}

		showStartTime = Time.time;

		difficultyText.text = text;
		difficultyText.color = color;

		for (int i = 0; i < arrowImages.Length; i++)
		{
			arrowImages[i].color = color;
		}

		animator.CrossFade(ComeInState, 0, 0);
	}

}
