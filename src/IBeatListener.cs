/// <summary>
/// Receives beat timing: play with a beat length, stop, and enter, beat and leave calls.
/// </summary>
public interface IBeatListener {
    void Play(float beatLength);
    void Stop();
    void Beat(int beatIndex, float beatTime);
    void EnteringBeat(int beatIndex, float beatTime);
    void LeavingBeat(int beatIndex, float beatTime);
}
