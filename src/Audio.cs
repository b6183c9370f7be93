/// <summary>
/// Audio file kinds; a member's name is the file extension.
/// </summary>
public static class Audio
{
    public enum Extension
    {
        wav,
        ogg
    }
}
