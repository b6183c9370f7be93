/// <summary>
/// The beat grid of a run: beat n falls startTime + n * beat length seconds after the start.
/// </summary>
public class Timeline
{
    public float bpm;
    public float startTime;

    public Timeline(float bpm)
    {
        this.bpm = bpm;
    }

    public float GetBeatLength()
    {
        return 60f / bpm;
    }

    public float GetBeatTime(int beatIndex)
    {
        return startTime + beatIndex * GetBeatLength();
    }

    /// <summary>
    /// The time of the beat closest to the given time.
    /// </summary>
    public float GetNearestBeatTime(float time)
    {
        int beatIndex = UnityEngine.Mathf.RoundToInt((time - startTime) / GetBeatLength());
        return GetBeatTime(beatIndex);
    }
}
