/*
 * Shows cloud save state by tinting one image: red for error, cyan for progress, green for
 * success.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudSaveIndicator : MonoBehaviour
{
	public Image image;

	public void IndicateError()
	{
		image.color = Color.red;
	}

	public void IndicateProgress()
	{
		image.color = Color.cyan;
	}

	public void IndicateSuccess()
	{
		image.color = Color.green;
	}
}
