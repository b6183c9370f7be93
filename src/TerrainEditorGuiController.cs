using UnityEngine;

/// <summary>
/// Holds the camera that draws the terrain editor's GUI.
/// </summary>
public class TerrainEditorGuiController : MonoBehaviour
{
    public Camera guiCamera;

    private static TerrainEditorGuiController instance;

    public static TerrainEditorGuiController Instance
    {
        get
        {
            return instance;
        }
    }

    public Camera GuiCamera
    {
        get
        {
            return guiCamera;
        }
    }

    private void Awake()
    {
        instance = this;
    }
}
