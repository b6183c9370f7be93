/*
 * Each frame after the game has started in a daily challenge, shows the index and name of the
 * first generated section whose [fromIndex, toIndex) range holds the ball's track index; the label
 * keeps its last text when none matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugSectionText : MonoBehaviour
{
	public Text text;

	private void Update()
	{
		if (GameController.Instance != null && GameController.Instance.state != GameController.State.NotStarted && GameController.Instance.IsDailyChallenge)
		{
			int index = GameController.Instance.ballController.ball.GetPosition().index;

			for (int i = 0; i < DailyChallengeBuilder.Instance.generatedSections.Count; i++)
			{
				var section = DailyChallengeBuilder.Instance.generatedSections[i];

				if (section.fromIndex <= index && index < section.toIndex)
				{
					text.text = i + ": " + section.name;
					break;
				}
			}
		}
	}
}
