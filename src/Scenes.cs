/*
 * Names seven scenes, from Init as 0 to RandomMenu as 6.
 */
using UnityEngine.SocialPlatforms.Impl;

public enum Scenes
{
    Init,
    MainMenu,
    Loading,
    Ingame,
    EditorMenu,
    TerrainEditor,
    RandomMenu
}
