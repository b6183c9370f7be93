/*
 * Sets up a daily challenge from a form. It restores the seed, tile, coin and three
 * difficulty-weight fields from PlayerPrefs and shows each slider as a share of the total weight.
 * On Go it saves the fields back, parses them and loads the game scene with a DailyChallengeData
 * built from them. The normalized weights live in private fields written by CalculateValues and
 * read by ButtonGo, so they reflect the last recalculation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeSetupGui : MonoBehaviour
{
	public InputField seedInputField;
	public InputField tilesInputField;
	public InputField coinsInputField;
	public Slider easySlider;
	public Slider mediumSlider;
	public Slider hardSlider;
	public Text easyText;
	public Text mediumText;
	public Text hardText;

	private float easyValue;
	private float mediumValue;
	private float hardValue;

	private void Start()
	{
		// Runs before the stored slider values are applied, so the shown shares start from the
		// sliders' scene values until the next recalculation.
		CalculateValues();
		seedInputField.text = PlayerPrefs.GetString("seedInputFieldText", "0");
		tilesInputField.text = PlayerPrefs.GetString("tilesInputFieldText", "1");
		coinsInputField.text = PlayerPrefs.GetString("coinsInputFieldText", "100");
		easySlider.value = PlayerPrefs.GetFloat("easySliderValue", 1);
		mediumSlider.value = PlayerPrefs.GetFloat("mediumSliderValue", 1);
		hardSlider.value = PlayerPrefs.GetFloat("hardSliderValue", 1);
	}

	/// <summary>
	/// Turns the three raw slider values into shares of their sum; for example 1, 1 and 2 give
	/// 0.25, 0.25 and 0.5.
	/// </summary>
	private void CalculateValues()
	{
		float sum = easySlider.value + mediumSlider.value + hardSlider.value;

		easyValue = easySlider.value / sum;
		mediumValue = mediumSlider.value / sum;
		hardValue = hardSlider.value / sum;
		// All three at zero weigh the same instead of dividing by zero.
		if (sum == 0)
		{
			easyValue = mediumValue = hardValue = 1f / 3;
		}

		easyText.text = easyValue.ToString("F");
		mediumText.text = mediumValue.ToString("F");
		hardText.text = hardValue.ToString("F");
	}

	public void SliderValueChanged()
	{
		CalculateValues();
	}

	public void ButtonGo()
	{
		// Inputs are stored before parsing, so text that fails Convert.ToInt32 (for example an
		// empty or non-numeric field) is still saved, and the method throws before any scene load.
		PlayerPrefs.SetString("seedInputFieldText", seedInputField.text);
		PlayerPrefs.SetString("tilesInputFieldText", tilesInputField.text);
		PlayerPrefs.SetString("coinsInputFieldText", coinsInputField.text);
		PlayerPrefs.SetFloat("easySliderValue", easySlider.value);
		PlayerPrefs.SetFloat("mediumSliderValue", mediumSlider.value);
		PlayerPrefs.SetFloat("hardSliderValue", hardSlider.value);


		Hashtable data = new Hashtable();
		int seed = Convert.ToInt32(seedInputField.text);
		int tile = Convert.ToInt32(tilesInputField.text);
		int coins = Convert.ToInt32(coinsInputField.text);

		// Difficulty is fixed to Medium here; only the seed, weights, tile and coin counts come
		// from the form.
		DailyChallengeData dailyChallengeData 
			= new DailyChallengeData(seed, easyValue, mediumValue, hardValue, tile, coins, DailyChallengeDifficulty.Medium);

		data[SceneLoader.DailyChallengeData] = dailyChallengeData;
        // The game scene receives the challenge through the "dailyChallenge" key.
        SceneLoader.LoadLevel(Scene.Game, true, data);
	}

}
