using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A music track. A native track plays its ring of cuts on the native player forever, loading
/// each cut when its turn comes; other tracks loop their AudioSource clip. A muted track keeps
/// playing at volume 0, so layers stay in step.
/// </summary>
public class NativeMusicSource : NativeAudioSource
{
    /// <summary>
    /// Raised when a cut starts.
    /// </summary>
    public static Action onPlayMusicCutEvent = () => { };
    public static int beatPackValue;

    private static readonly List<NativeMusicSource> playingSources = new List<NativeMusicSource>();

    public MusicType type;
    /// <summary>
    /// Channel given by the caller (0 single track, 1 to 3 layers). Every channel starts on its
    /// scheduled time, with no frame wait, so the layers stay in step.
    /// </summary>
    public int waitForEndOfFrame;
    public int cutNumber;
    public MusicCut actualMusicCut;
    public float scheduledTime;

    private int fadeVersion;

    public NativeMusicSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent, MusicType type, bool nativeMusic)
        : base(audioSourcePrefab, script, parent)
    {
        nativeAudioType = NativeAudioType.Music;
        nativeSound = nativeMusic;
        this.type = type;
    }

    public static void Initialize(int streams)
    {
        AndroidNativeAudioPlayer.Initialize(streams, NativeAudioType.Music);
    }

    public static void UnloadAll()
    {
        AndroidNativeAudioPlayer.UnloadAll(NativeAudioType.Music);
    }

    public static void Load(string id, string path, bool nativeMusic)
    {
        if (nativeMusic)
        {
            AndroidNativeAudioPlayer.Load(id, path, NativeAudioType.Music);
        }
    }

    public static void PauseAll()
    {
        foreach (var source in playingSources.ToArray())
        {
            source.Pause();
        }
    }

    public static void ResumeAll()
    {
        foreach (var source in playingSources.ToArray())
        {
            source.Resume();
        }
    }

    /// <summary>
    /// Starts after delaySeconds at the game music volume. Without a cut ring (not native, or not
    /// on Android) the AudioSource clip loops.
    /// </summary>
    public void PlayScheduled(float delaySeconds)
    {
        SetVolume(GetGameMusicVolume());
        nativeSound = nativeSound && actualMusicCut != null;
        StartClock(delaySeconds);
        playVersion++;
        playingSources.Add(this);
        script.StartCoroutine(PlayCuts(playVersion));
    }

    public void Mute(bool mute, bool isDirectMute)
    {
        muted = mute;
        directMuted = isDirectMute;
        SetSourceVolume(mute ? 0f : GetGameMusicVolume());
    }

    /// <summary>
    /// Fading in unmutes at once and raises onEndFadeIn at the end; fading out mutes at once,
    /// so volume changes leave the track at 0.
    /// </summary>
    public void Fade(bool fadeIn, float duration, int exchangeRate)
    {
        muted = !fadeIn;
        directMuted = !fadeIn;
        script.StartCoroutine(FadeVolume(fadeIn, duration, ++fadeVersion));
    }

    /// <summary>
    /// A muted track stays at 0.
    /// </summary>
    public override void SetVolume(float volume)
    {
        SetSourceVolume(muted ? 0f : volume);
    }

    public override void Play()
    {
        PlayScheduled(0f);
    }

    public override void Pause()
    {
        PauseSource();
    }

    public override void Resume()
    {
        ResumeSource();
    }

    public override void StopAudio()
    {
        StopSource();
        playingSources.Remove(this);
    }

    /// <summary>
    /// Stops the track and destroys its GameObject.
    /// </summary>
    public override void Release()
    {
        StopAudio();
        if (audioSource != null)
        {
            UnityEngine.Object.Destroy(audioSource.gameObject);
        }
    }

    private IEnumerator PlayCuts(int version)
    {
        while (version == playVersion && (paused || GetPosition() < 0f))
        {
            yield return null;
        }

        if (!nativeSound)
        {
            if (version == playVersion)
            {
                audioSource.loop = true;
                audioSource.Play();
            }
            yield break;
        }

        while (version == playVersion)
        {
            if (!AndroidNativeAudioPlayer.IsLoaded(actualMusicCut.id, NativeAudioType.Music))
            {
                AudioDatabase.MusicEntry entry = AudioDatabase.Instance.GetAudioData(type);
                Load(actualMusicCut.id, "Music/" + entry.androidMusicCutsFolderName + "/" + actualMusicCut.id, true);
            }

            StartSource(actualMusicCut.id);
            onPlayMusicCutEvent();

            while (version == playVersion && (paused || GetPosition() < ClipLength))
            {
                yield return null;
            }

            if (version == playVersion)
            {
                StopStream();
                actualMusicCut = actualMusicCut.nextMusicCuts;
            }
        }
    }

    private IEnumerator FadeVolume(bool fadeIn, float duration, int version)
    {
        float from = volume;
        float start = Time.unscaledTime;
        float t = 0f;
        while (version == fadeVersion && t < 1f)
        {
            t = duration > 0f ? Mathf.Clamp01((Time.unscaledTime - start) / duration) : 1f;
            SetSourceVolume(Mathf.Lerp(from, fadeIn ? GetGameMusicVolume() : 0f, t));
            if (t < 1f)
            {
                yield return null;
            }
        }

        if (version == fadeVersion && fadeIn)
        {
            onEndFadeIn();
        }
    }
}
