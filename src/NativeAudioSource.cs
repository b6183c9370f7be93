using System;
using UnityEngine;

/// <summary>
/// One playing sound, voice or music track. Native sources play on the Android native player,
/// the others on their own copy of the entry's AudioSource. The position is counted in seconds
/// of unscaled time times the pitch, so audio keeps playing while the game is paused.
/// </summary>
public abstract class NativeAudioSource
{
    public static Action onEndFadeIn = () => { };

    private static bool directMuteAll;

    public AudioSource audioSource;
    public bool nativeSound;
    public NativeAudioType nativeAudioType;

    protected MonoBehaviour script;
    protected AndroidNativeAudioPlayer.Stream stream;
    protected bool playing;
    protected bool paused;
    protected bool muted;
    protected bool directMuted;
    protected float volume;
    protected int playVersion;
    private float pitch = 1f;
    private float startTime;
    private float pausedPosition;

    /// <summary>
    /// The source gets its own copy of the prefab under parent; script runs its coroutines.
    /// </summary>
    protected NativeAudioSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent)
    {
        this.script = script;
        audioSource = UnityEngine.Object.Instantiate(audioSourcePrefab, parent);
    }

    /// <summary>
    /// Music volume times master volume; 0 while everything is directly muted.
    /// </summary>
    public static float GetGameMusicVolume()
    {
        return directMuteAll ? 0f : SaveManager.Instance.MusicVolume * SaveManager.Instance.MasterVolume;
    }

    /// <summary>
    /// Sound volume times master volume, also used for voices; 0 while everything is directly muted.
    /// </summary>
    public static float GetGameSoundVolume()
    {
        return directMuteAll ? 0f : SaveManager.Instance.SoundVolume * SaveManager.Instance.MasterVolume;
    }

    public static void DirectMute(bool mute)
    {
        directMuteAll = mute;
    }

    /// <summary>
    /// False while paused, as for an engine AudioSource.
    /// </summary>
    public bool IsPlaying()
    {
        return playing && !paused;
    }

    public bool IsPaused()
    {
        return playing && paused;
    }

    public bool IsMuted()
    {
        return muted;
    }

    public bool IsDirectMute()
    {
        return directMuteAll || directMuted;
    }

    public float GetPosition()
    {
        return paused ? pausedPosition : (Time.unscaledTime - startTime) * pitch;
    }

    public void SetPitch(float pitch)
    {
        this.pitch = pitch;
        audioSource.pitch = pitch;
        if (stream != null)
        {
            AndroidNativeAudioPlayer.SetPitch(stream, pitch);
        }
    }

    public abstract void SetVolume(float volume);

    public abstract void Play();

    public abstract void Pause();

    public abstract void Resume();

    public abstract void StopAudio();

    public abstract void Release();

    /// <summary>
    /// Length of the clip on the source, in seconds.
    /// </summary>
    protected float ClipLength
    {
        get { return audioSource != null && audioSource.clip != null ? audioSource.clip.length : 0f; }
    }

    protected void SetSourceVolume(float volume)
    {
        this.volume = volume;
        if (audioSource != null)
        {
            audioSource.volume = volume;
        }
        if (stream != null)
        {
            AndroidNativeAudioPlayer.SetVolume(stream, volume);
        }
    }

    /// <summary>
    /// The source counts as playing from now; its position reaches 0 after delay seconds.
    /// </summary>
    protected void StartClock(float delay)
    {
        playing = true;
        paused = false;
        startTime = Time.unscaledTime + delay;
    }

    /// <summary>
    /// Starts the stream of id on the native player at position 0; a source that is not native,
    /// or whose id the native player has not loaded (other platforms), plays its AudioSource.
    /// </summary>
    protected void StartSource(string id)
    {
        StartClock(0f);
        stream = nativeSound ? AndroidNativeAudioPlayer.Play(id, nativeAudioType, volume, pitch) : null;
        if (stream == null)
        {
            audioSource.Play();
        }
    }

    protected void PauseSource()
    {
        if (IsPlaying())
        {
            pausedPosition = GetPosition();
            paused = true;
            if (stream != null)
            {
                AndroidNativeAudioPlayer.Pause(stream);
            }
            if (audioSource != null)
            {
                audioSource.Pause();
            }
        }
    }

    protected void ResumeSource()
    {
        if (IsPaused())
        {
            paused = false;
            startTime = Time.unscaledTime - pausedPosition / pitch;
            if (stream != null)
            {
                AndroidNativeAudioPlayer.Resume(stream);
            }
            if (audioSource != null)
            {
                audioSource.UnPause();
            }
        }
    }

    /// <summary>
    /// Stops the current stream only (a music cut); the source itself stays playing.
    /// </summary>
    protected void StopStream()
    {
        if (stream != null)
        {
            AndroidNativeAudioPlayer.Stop(stream);
            stream = null;
        }
    }

    protected void StopSource()
    {
        playing = false;
        paused = false;
        playVersion++;
        StopStream();
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }
}
