namespace Casino.Enums
{
    /// <summary>
    /// Build index of the lobby, the main menu scene the start screen loads.
    /// </summary>
    public enum Scenes
    {
        Lobby = 1
    }
}
