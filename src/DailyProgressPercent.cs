/*
 * Formats progress as a whole-number percent on a TextMeshPro label, from a tile index over a
 * level length or from a 0–1 fraction, and can recolor it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyProgressPercent : MonoBehaviour
{
	public TextMeshProUGUI percentageText;

	public void SetProgress(int tileIndex, int levelLenght)
    {
		// Float division keeps the fraction: tile 1 of 3 gives 33.3, shown as 33%.
		int percent = Mathf.RoundToInt(((float)tileIndex / levelLenght) * 100f);
		percentageText.text = percent.ToString() + "%";
    }

	public void SetProgress(float progress)
    {
		int percent = Mathf.RoundToInt(progress * 100f);
		percentageText.text = percent.ToString() + "%";
	}

	public void SetColor(Color color)
    {
		percentageText.color = color;
    }
}
