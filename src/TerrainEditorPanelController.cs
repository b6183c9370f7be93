using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The terrain editor's GUI panel. Taps above block are over the GUI and select no cell;
/// warnings go to the status bar.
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

    public void WarningToStatusBar(string message)
    {
        statusBar.text = message;
        Debug.LogWarning(message);
    }
}
