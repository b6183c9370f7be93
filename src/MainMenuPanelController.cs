/*
 * Menu panel built around a save-name field. The name is remembered in PlayerPrefs under SaveName.
 * It is passed to the terrain editor scene, to start fresh or load, or used as the level resource
 * of a new StageData for the game scene. Test buttons fill the field with fixed name patterns.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPanelController : MonoBehaviour
{
	public InputField saveNameInputField;

	public void Awake()
	{
		// Defaults to Test when no name was stored.
		saveNameInputField.text = PlayerPrefs.GetString("SaveName", "Test");

	}

	private void OnLevelDataSet(Hashtable data)
	{
		saveNameInputField.text = data["name"] as string;
	}

	public void StartTerrainEditor()
	{
		PlayerPrefs.SetString("SaveName", saveNameInputField.text);
		Hashtable config = new Hashtable();
		config.Add("name", saveNameInputField.text);
		// The two editor entry points differ only in this loadTerrain flag.
		config.Add("loadTerrain", false);
        SceneLoader.LoadLevel((int)Scenes.TerrainEditor, config);
    }

	public void StartTerrainEditorAndLoad()
	{
		PlayerPrefs.SetString("SaveName", saveNameInputField.text);
		Hashtable config = new Hashtable();
		config.Add("name", saveNameInputField.text);
		config.Add("loadTerrain", true);
        SceneLoader.LoadLevel((int)Scenes.TerrainEditor, config);
    }

    /// <summary>
    /// Appends the button's number to the prefix, e.g. 3 gives Test03.
    /// </summary>
    public void Test0SaveNameLoader (int i) {

        saveNameInputField.text = "Test0" + i;
    }
    public void Test1SaveNameLoader(int i)
    {

        saveNameInputField.text = "Test1" + i;
    }
    public void TestLanvano0SaveNameLoader(int i)
    {

        saveNameInputField.text = "TestLanvano0" + i;
    }

    public void StartGame()
	{
		PlayerPrefs.SetString("SaveName", saveNameInputField.text);
		StageData stageData = new StageData();

		// The field text is used as the level resource name; other StageData fields keep their
		// constructor values.
		stageData.levelResource = saveNameInputField.text;

		Hashtable data = new Hashtable();
		data.Add("stageData", stageData);
		

		SceneLoader.LoadLevel( Scene.Game, data );
	}

	public void ButtonBackToMainMenu()
	{
		SceneLoader.LoadLevel(Scene.Main);
	}
}
