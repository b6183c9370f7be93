/// <summary>
/// One cut of a native music track; the cuts of a track form a ring through nextMusicCuts.
/// </summary>
public class MusicCut
{
    public string id;
    public MusicCut nextMusicCuts;

    public MusicCut(string id, int index)
    {
        this.id = id;
    }
}
