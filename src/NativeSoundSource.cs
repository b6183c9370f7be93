/*
 * Plays one sound effect through the shared NativeAudioSource machinery. Play sets the game sound
 * volume, starts the native stream or the AudioSource, and starts a coroutine that stops the
 * source once its clock passes the clip length. The public overrides pass the type's name to
 * protected helpers, and only Play uses that id, as the native player key. StopSource raises
 * playVersion, so the end-of-clip coroutine of a stopped play exits without touching anything. The
 * static methods forward loading and unloading to the native player for one audio type.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A sound effect source. Native sounds are keyed by id (the SoundType name) on the native
/// player; a source stops by itself at the end of its clip.
/// </summary>
public class NativeSoundSource : NativeAudioSource
{
    /// <summary>
    /// Its name is the id the sound is keyed by on the native player.
    /// </summary>
    public SoundType? type;

    public NativeSoundSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent, SoundType? type)
        : base(audioSourcePrefab, script, parent)
    {
        nativeAudioType = NativeAudioType.Sound;
        this.type = type;
    }

    public static void Initialize(int soundNumber, NativeAudioType nativeAudioType)
    {
        AndroidNativeAudioPlayer.Initialize(soundNumber, nativeAudioType);
    }

    public static void Load(string id, string path, NativeAudioType nativeAudioType)
    {
        AndroidNativeAudioPlayer.Load(id, path, nativeAudioType);
    }

    public static void Load(string id, string directory, string file, NativeAudioType nativeAudioType)
    {
        // The path is a plain concatenation, so directory must end with its separator: "Sounds/"
        // and "jump" give "Sounds/jump".
        AndroidNativeAudioPlayer.Load(id, directory + file, nativeAudioType);
    }

    public static bool IsLoaded(string id, NativeAudioType nativeAudioType)
    {
        return AndroidNativeAudioPlayer.IsLoaded(id, nativeAudioType);
    }

    public static void Unload(string id, NativeAudioType nativeAudioType)
    {
        AndroidNativeAudioPlayer.Unload(id, nativeAudioType);
    }

    public static void UnloadAll(NativeAudioType nativeAudioType)
    {
        AndroidNativeAudioPlayer.UnloadAll(nativeAudioType);
    }

    public override void SetVolume(float volume)
    {
        SetVolume(type.ToString(), volume);
    }

    public override void Play()
    {
        Play(type.ToString());
    }

    public override void Pause()
    {
        Pause(type.ToString());
    }

    public override void Resume()
    {
        Resume(type.ToString());
    }

    public override void StopAudio()
    {
        StopAudio(type.ToString());
    }

    public override void Release()
    {
        Release(type.ToString());
    }

    protected void SetVolume(string id, float volume)
    {
        SetSourceVolume(volume);
    }

    /// <summary>
    /// Starts at the game sound volume; the source stops when its clip has played.
    /// </summary>
    protected void Play(string id)
    {
        SetSourceVolume(GetGameSoundVolume());
        // Resets the clock to 0; a source that is not native, or whose id is not loaded, plays its
        // AudioSource.
        StartSource(id);
        // The coroutine keeps the current playVersion, so a stop before the clip ends makes it
        // exit.
        script.StartCoroutine(StopAtEnd(playVersion));
    }

    protected void Pause(string id)
    {
        PauseSource();
    }

    protected void Resume(string id)
    {
        ResumeSource();
    }

    protected void StopAudio(string id)
    {
        StopSource();
    }

    /// <summary>
    /// Stops the source and destroys its GameObject.
    /// </summary>
    protected void Release(string id)
    {
        // The source cannot play again once its GameObject is destroyed.
        StopSource();
        if (audioSource != null)
        {
            Object.Destroy(audioSource.gameObject);
        }
    }

    private IEnumerator StopAtEnd(int version)
    {
        // The position is pitch-scaled, so at pitch 2 a 1-second clip ends after 0.5 seconds of
        // unscaled time; while paused the position is frozen, so the wait goes on.
        while (version == playVersion && (paused || GetPosition() < ClipLength))
        {
            yield return null;
        }

        // Skipped when the source was stopped meanwhile.
        if (version == playVersion)
        {
            StopAudio();
        }
    }
}
