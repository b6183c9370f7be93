using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The terrain editor's GUI panel. Taps above block are over the GUI and select no cell;
/// warnings go to the status bar. With the scene data's loadTerrain true the editor's level is built
/// from the level resource named by name; false leaves it empty.
/// </summary>
public class TerrainEditorPanelController : MonoBehaviour
{
    public GameObject block;
    public Text statusBar;

    private static TerrainEditorPanelController instance;

    public static TerrainEditorPanelController Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnLevelDataSet(Hashtable data)
    {
        if ((bool)data["loadTerrain"])
        {
            TerrainEditorController.Instance.level.Build(LevelData.Load(data["name"] as string));
        }
    }

    public void WarningToStatusBar(string message)
    {
        statusBar.text = message;
        Debug.LogWarning(message);
    }
}
