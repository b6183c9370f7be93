/// <summary>
/// Scenes loaded by name from the menus; the values are the build indices in Scenes.
/// </summary>
public enum Scene
{
    Main = 1,
    Game = 3,
    LevelEditor = 4
}
