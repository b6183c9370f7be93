using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the beat of the run and tells its IBeatListeners when each beat comes, in game time, so
/// a paused game stops the beat too.
/// </summary>
public class BeatController : MonoBehaviour
{
    public static BeatController Instance { get; private set; }

    public Timeline Timeline { get; private set; }

    private List<IBeatListener> listeners = new List<IBeatListener>();
    private bool playing;
    private int nextBeat;

    void Awake()
    {
        Instance = this;
        Timeline = new Timeline(120);
    }

    public void SetTimeline(Timeline timeline)
    {
        Timeline = timeline;
    }

    public void AddBeatListener(IBeatListener listener)
    {
        listeners.Add(listener);
    }

    /// <summary>
    /// Beat 0 is now; the first beat reported is beat 1, one beat length later.
    /// </summary>
    public void Play()
    {
        Timeline.startTime = Time.time;
        nextBeat = 1;
        playing = true;
        foreach (var listener in listeners)
        {
            listener.Play(Timeline.GetBeatLength());
        }
    }

    public void Stop()
    {
        if (!playing)
        {
            return;
        }
        playing = false;
        foreach (var listener in listeners)
        {
            listener.Stop();
        }
    }

    void Update()
    {
        float now = Time.time;
        while (playing && Timeline.GetBeatTime(nextBeat) <= now)
        {
            float beatTime = Timeline.GetBeatTime(nextBeat);
            nextBeat++;
            foreach (var listener in listeners.ToArray())
            {
                listener.Beat(nextBeat - 1, beatTime);
            }
        }
    }
}
