/// <summary>
/// Scene data of a tutorial run: the level resource, the section number and the tempo that picks
/// the tutorial track (100 or 140).
/// </summary>
public class TutorialData
{
    public string levelResource;
    public int sectionNumber;
    public int bpm;
}
