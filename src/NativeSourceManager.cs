/*
 * Routes playback for music, sound effects and voice lines either to a native audio player or to
 * Unity AudioSources, depending on platform and database settings. NativeVoiceSource forwards its
 * per-instance calls to the base source under the Voice category, keyed by the voice type's name.
 * NativeSourceManager is a scene singleton that keeps one set of sources per category, creates a
 * fresh source for each play request after discarding finished ones, and keeps playing sources in
 * step with volume changes, muting and the app losing focus. Sound and voice plays are deferred to
 * end of frame, and a shared busy flag spaces non-3D plays across frames. Awake creates every
 * collection, so the other members rely on it having run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A voice source whose id for every native call is type.ToString(). That is the same id the
/// manager uses when loading voice files, so calls on any source of one voice type address the same
/// loaded audio.
/// </summary>
public class NativeVoiceSource : NativeSoundSource
{
    public VoiceType type;

    public NativeVoiceSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent, VoiceType type)
        : base(audioSourcePrefab, script, parent, null)
    {
        // Set after the base constructor has already run, so the Voice category applies from this
        // point on.
        nativeAudioType = NativeAudioType.Voice;
        this.type = type;
        // Renames the instantiated object to the voice type so each source can be told apart in
        // the hierarchy.
        audioSource.gameObject.name = type.ToString();
    }

    /// <summary>
    /// The static helpers below only pin the category to Voice before calling the base versions.
    /// Unload turns the enum into the same string id that loading used.
    /// </summary>
    public static void Initialize(int soundNumber)
    {
        Initialize(soundNumber, NativeAudioType.Voice);
    }

    public static void Load(string id, string directory)
    {
        Load(id, directory, NativeAudioType.Voice);
    }

    public static void Load(string id, string path, string file)
    {
        Load(id, path, file, NativeAudioType.Voice);
    }

    public static bool IsLoaded(string id)
    {
        return NativeSoundSource.IsLoaded(id, NativeAudioType.Voice);
    }

    public static void Unload(VoiceType type)
    {
        Unload(type.ToString(), NativeAudioType.Voice);
    }

    public static void UnloadAll()
    {
        UnloadAll(NativeAudioType.Voice);
    }

    /// <summary>
    /// Each override passes the type name as the id, so volume, play, pause, resume, stop and
    /// release act on this voice type's loaded entry.
    /// </summary>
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
}

/// <summary>
/// Holds the per-category source sets, answers play, stop, pause and resume requests by type, and
/// reacts to app focus changes and volume events.
/// </summary>
public class NativeSourceManager : MonoBehaviour
{
    /// <summary>
    /// Serializable pairing of a source prefab with its file extension. The constructor leaves
    /// paused at its default of false.
    /// </summary>
    [Serializable]
    public class AudioContainer
    {
        public Audio.Extension extersion;
        public AudioSource audioSourcePrefab;
        public bool paused;

        public AudioContainer(AudioSource audioSourcePrefab, Audio.Extension extersion)
        {
            this.extersion = extersion;
            this.audioSourcePrefab = audioSourcePrefab;
        }
    }

    /// <summary>
    /// Lazily found with FindObjectOfType when the cached field is null. ReferenceEquals tests only
    /// the C# reference, not Unity's overloaded null, and OnDestroy clears the field so a later
    /// access searches the scene again.
    /// </summary>
    public static NativeSourceManager Instance
    {
        get
        {
            if (ReferenceEquals(instance, null))
            {
                instance = FindObjectOfType<NativeSourceManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Gates the pause and resume handling in OnApplicationFocus and OnApplicationPause; when
    /// false, backgrounding the app leaves music untouched.
    /// </summary>
    [HideInInspector]
    public bool isNativeMusicAllowed;
    /// <summary>
    /// Handed to every Fade call as its rate argument.
    /// </summary>
    private int exchangeRate;
    /// <summary>
    /// Busy flag shared by the music-cut callback and the sound and voice play coroutines. While it
    /// is set, non-3D plays wait another end of frame.
    /// </summary>
    private bool playingSoundInThisFrame;
    private static NativeSourceManager instance;

    [HideInInspector]
    public float musicFadeTime = 1f;

    private HashSet<NativeMusicSource> musicSourceList;
    private HashSet<NativeSoundSource> soundSourceList;
    private HashSet<NativeVoiceSource> voiceSourceList;
    private Dictionary<VoiceType, AudioClip> voiceAudioDictionary;
    /// <summary>
    /// Static list used as a set of categories already initialized. Entries are added once in
    /// Initialize and removed by UnloadAll or Release.
    /// </summary>
    private static LinkedList<NativeAudioType> initializedSystemList;
    /// <summary>
    /// Records that music was paused because the app went to the background, so only music paused
    /// that way is resumed when the app comes back.
    /// </summary>
    private bool appWentBackground;

    /// <summary>
    /// Unloads all three categories, then clears the list, which also drops any recorded category
    /// that has no unload case, such as Master.
    /// </summary>
    public void Release()
    {
        UnloadAll(NativeAudioType.Music);
        UnloadAll(NativeAudioType.Sound);
        UnloadAll(NativeAudioType.Voice);
        initializedSystemList.Clear();
    }

    /// <summary>
    /// Subscribed to the save manager's volume event in Awake. Master updates every set, while
    /// Sound updates both sound and voice sources, since voices use the game sound volume. Sources
    /// that are stopped or directly muted are skipped.
    /// </summary>
    private void OnChangeVolume(NativeAudioType type)
    {
        if (type == NativeAudioType.Music || type == NativeAudioType.Master)
        {
            foreach (var item in musicSourceList)
            {
                if (item.IsPlaying() && !item.IsDirectMute())
                {
                    item.SetVolume(NativeAudioSource.GetGameMusicVolume());
                }
            }
        }

        if (type == NativeAudioType.Sound || type == NativeAudioType.Master)
        {
            foreach (var item in soundSourceList)
            {
                if (item.IsPlaying() && !item.IsDirectMute())
                {
                    item.SetVolume(NativeAudioSource.GetGameSoundVolume());
                }
            }

            foreach (var item in voiceSourceList)
            {
                if (item.IsPlaying() && !item.IsDirectMute())
                {
                    item.SetVolume(NativeAudioSource.GetGameSoundVolume());
                }
            }
        }
    }

    /// <summary>
    /// Sets the global direct mute first, then zeroes or restores the volume of each playing
    /// source. Unlike OnChangeVolume, it does not skip sources that are already directly muted.
    /// </summary>
    public void MuteAllSoundAndMusic(bool mute = true)
    {
        Debug.Log("MUTE 1");
        NativeAudioSource.DirectMute(mute);
        Debug.Log("MUTE 2");

        var musicEnumerator = musicSourceList.GetEnumerator();
        while (musicEnumerator.MoveNext())
        {
            var source = musicEnumerator.Current;
            if (source.IsPlaying())
            {
                source.SetVolume(mute ? 0f : NativeAudioSource.GetGameMusicVolume());
            }
        }
        Debug.Log("MUTE 3");

        var soundEnumerator = soundSourceList.GetEnumerator();
        while (soundEnumerator.MoveNext())
        {
            var source = soundEnumerator.Current;
            if (source.IsPlaying())
            {
                source.SetVolume(mute ? 0f : NativeAudioSource.GetGameSoundVolume());
            }
        }

        Debug.Log("MUTE 4");
        var voiceEnumerator = voiceSourceList.GetEnumerator();
        while (voiceEnumerator.MoveNext())
        {
            var source = voiceEnumerator.Current;
            if (source.IsPlaying())
            {
                source.SetVolume(mute ? 0f : NativeAudioSource.GetGameSoundVolume());
            }
        }
        Debug.Log("MUTE 5");
    }

    /// <summary>
    /// Runs at most once per category. The category is recorded before the switch, so one with no
    /// case, such as Master, is marked as initialized without any native setup.
    /// </summary>
    public void Initialize(int voiceNumber, NativeAudioType audioType)
    {
        if (!initializedSystemList.Contains(audioType))
        {
            initializedSystemList.AddLast(audioType);
            switch (audioType)
            {
                case NativeAudioType.Music:
                    NativeMusicSource.Initialize(voiceNumber);
                    break;
                case NativeAudioType.Sound:
                    NativeSoundSource.Initialize(voiceNumber, NativeAudioType.Sound);
                    break;
                case NativeAudioType.Voice:
                    NativeVoiceSource.Initialize(voiceNumber);
                    break;
            }
        }
    }

    /// <summary>
    /// Remove returns false once no copy is left, so the empty loop strips every occurrence of the
    /// category.
    /// </summary>
    public void UnloadAll(NativeAudioType audioType)
    {
        switch (audioType)
        {
            case NativeAudioType.Music:
                NativeMusicSource.UnloadAll();
                break;
            case NativeAudioType.Sound:
                NativeSoundSource.UnloadAll(NativeAudioType.Sound);
                break;
            case NativeAudioType.Voice:
                NativeVoiceSource.UnloadAll();
                break;
        }

        while (initializedSystemList.Remove(audioType))
        {
        }
    }

    /// <summary>
    /// The singleton is set and both events are hooked before the collections exist, and
    /// SaveManager.Instance must already be available here.
    /// </summary>
    private void Awake()
    {
        instance = this;

        SaveManager.Instance.onChangeVolumeEvent += OnChangeVolume;
        NativeMusicSource.onPlayMusicCutEvent += OnPlayMusicCut;

        initializedSystemList = new LinkedList<NativeAudioType>();
        musicSourceList = new HashSet<NativeMusicSource>();
        soundSourceList = new HashSet<NativeSoundSource>();
        voiceSourceList = new HashSet<NativeVoiceSource>();
        voiceAudioDictionary = new Dictionary<VoiceType, AudioClip>();
    }

    /// <summary>
    /// Focus loss pauses music only if something is playing, and sets appWentBackground so that
    /// OnApplicationPause, which shares the flag, does not pause again. Regaining focus resumes
    /// only when the flag is set and some source is paused.
    /// </summary>
    private void OnApplicationFocus(bool focusGained)
    {
        if (isNativeMusicAllowed)
        {
            if (!focusGained)
            {
                if (!appWentBackground && IsPlayingMusic())
                {
                    appWentBackground = true;
                    PauseAllMusic();
                }
            }
            else if (appWentBackground && IsPausedMusic())
            {
                appWentBackground = false;
                ResumeAllMusic();
            }
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (isNativeMusicAllowed)
        {
            if (paused)
            {
                if (!appWentBackground && IsPlayingMusic())
                {
                    appWentBackground = true;
                    PauseAllMusic();
                }
            }
            else if (appWentBackground && IsPausedMusic())
            {
                appWentBackground = false;
                ResumeAllMusic();
            }
        }
    }

    /// <summary>
    /// Unloads the native audio of all categories on quit.
    /// </summary>
    private void OnApplicationQuit()
    {
        Release();
    }

    /// <summary>
    /// Clears the singleton first so Instance searches again. Stopping coroutines cancels pending
    /// plays and a pending delayed resume, and unsubscribing keeps the static music event from
    /// calling into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        StopAllCoroutines();
        StopAllMusic();
        SaveManager.Instance.onChangeVolumeEvent -= OnChangeVolume;
        NativeMusicSource.onPlayMusicCutEvent -= OnPlayMusicCut;
    }

    #region Music

    /// <summary>
    /// Loads each music type with default arguments, so only its first cut is loaded.
    /// </summary>
    public void Load(MusicType[] musicTypes)
    {
        for (int i = 0; i < musicTypes.Length; i++)
        {
            Load(musicTypes[i]);
        }
    }

    /// <summary>
    /// Only Android or unknown platforms whose entry plays in native mode load anything. The loop
    /// always takes cut 1 and continues only when loadAllCuts is set. For example, with 3 cuts it
    /// loads 01 only, or 01, 02 and 03 with loadAllCuts; with 0 cuts nothing loads.
    /// </summary>
    public void Load(MusicType musicType, bool loadAllCuts = false)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Unknown)
        {
            AudioDatabase.MusicEntry audioData = AudioDatabase.Instance.GetAudioData(musicType);
            bool nativeMusic = audioData.playingMode == AudioDatabase.PlayingMode.Native_Android;
            if (nativeMusic)
            {
                for (int i = 1; (i == 1 || loadAllCuts) && i <= audioData.androidMusicCutsNumber; i++)
                {
                    // Two-digit numbering: i = 5 gives prefix + "05", and i = 12 gives prefix +
                    // "12". The registered id includes the extension, matching the names Play
                    // gives each MusicCut.
                    string id = audioData.androidMusicCutsPrefix + (i >= 10 ? string.Empty + i : "0" + i);
                    string path = "Music/" + audioData.androidMusicCutsFolderName;
                    path += "/" + id + "." + audioData.androidMusicCutsExtension.ToString();
                    NativeMusicSource.Load(id + "." + audioData.androidMusicCutsExtension.ToString(), path, nativeMusic);
                }
            }
        }
    }

    /// <summary>
    /// Each call creates a new source; a missing database entry only logs and returns. On native
    /// Android it links the cuts into a ring so playback can keep cycling through them.
    /// </summary>
    public void Play(MusicType type, int waitForEndOfFrame = 1, bool isMute = false)
    {
        NativeMusicSource nativeMusicSource = GetFreeGIUAudioSource(type);
        if (nativeMusicSource == null)
        {
            Logger.Log("Nincs audioSource: " + type);
            return;
        }
        nativeMusicSource.waitForEndOfFrame = waitForEndOfFrame;
        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Unknown)
        {
            // Static value, so it is set for all music sources whenever native-platform music
            // starts.
            NativeMusicSource.beatPackValue = 8;
            AudioDatabase.MusicEntry musicEntry = AudioDatabase.Instance.GetAudioData(type);

            if (musicEntry.playingMode == AudioDatabase.PlayingMode.Native_Android)
            {
                nativeMusicSource.cutNumber = musicEntry.androidMusicCutsNumber;
                // Cut 1 is both the source's current cut and the head of the ring.
                MusicCut firstMusicCut = nativeMusicSource.actualMusicCut = new MusicCut(musicEntry.androidMusicCutsPrefix + "01." + musicEntry.androidMusicCutsExtension.ToString(), 1);
                MusicCut actualMusicCut = firstMusicCut;
                for (int i = 2; i <= musicEntry.androidMusicCutsNumber; i++)
                {
                    // Appends cut i after the previous one, using the same two-digit naming as
                    // Load.
                    actualMusicCut.nextMusicCuts = new MusicCut(musicEntry.androidMusicCutsPrefix + (i >= 10 ? string.Empty + i : "0" + i) + "." + musicEntry.androidMusicCutsExtension.ToString(), i);
                    actualMusicCut = actualMusicCut.nextMusicCuts;
                }
                // Closes the ring: with 3 cuts the order is 01, 02, 03, 01 and so on; with 1 cut,
                // cut 01 points to itself.
                actualMusicCut.nextMusicCuts = firstMusicCut;
            }
        }

        // Playback is scheduled one beat later when a BeatController exists, and immediately
        // otherwise.
        float delay = 0;
        if (BeatController.Instance != null)
        {
            delay = BeatController.Instance.Timeline.GetBeatLength();
        }

        // Only on models whose name contains this text, the delay is cut by 0.125 and also stored
        // in scheduledTime. For example, a beat length of 0.5 becomes 0.375, and with no
        // BeatController it becomes -0.125.
        if (SystemInfo.deviceModel.Contains("HUAWEI GRA"))
        {
            Logger.Log("HUAWEI GRA devices");
            delay -= 0.125f;

            nativeMusicSource.scheduledTime = delay;
        }

        nativeMusicSource.PlayScheduled(delay);
        // Mute is applied after scheduling, with isMute passed as both the mute flag and the
        // direct-mute flag.
        nativeMusicSource.Mute(isMute, isMute);
    }

    /// <summary>
    /// Affects only playing sources of the type; paused or stopped ones keep their mute state.
    /// </summary>
    public void Mute(MusicType type, bool mute, bool isDirectMute = false)
    {
        foreach (var item in musicSourceList)
        {
            if (item.IsPlaying() && item.type == type)
            {
                item.Mute(mute, isDirectMute);
            }
        }
    }

    /// <summary>
    /// Every source of the type fades in, even one that is not playing, after an error is logged.
    /// Every other playing, unmuted source fades out over the same musicFadeTime.
    /// </summary>
    public void FadeIn(MusicType type)
    {
        foreach (var item in musicSourceList)
        {
            if (item.type == type)
            {
                if (!item.IsPlaying())
                {
                    Logger.LogError("Nem megy a zene: " + type);
                }
                item.Fade(true, musicFadeTime, exchangeRate);
            }
            else if (item.IsPlaying() && !item.IsMuted())
            {
                item.Fade(false, musicFadeTime, exchangeRate);
            }
        }
    }

    /// <summary>
    /// Pause, Resume and Stop by music type act only on sources in the matching state: playing,
    /// paused and playing respectively.
    /// </summary>
    public void Pause(MusicType type)
    {
        foreach (var item in musicSourceList)
        {
            if (item.IsPlaying() && item.type == type)
            {
                item.Pause();
            }
        }
    }

    public void Resume(MusicType type)
    {
        foreach (var item in musicSourceList)
        {
            if (item.IsPaused() && item.type == type)
            {
                item.Resume();
            }
        }
    }

    public void Stop(MusicType type)
    {
        foreach (var item in musicSourceList)
        {
            if (item.IsPlaying() && item.type == type)
            {
                item.StopAudio();
            }
        }
    }

    public void PauseAllMusic()
    {
        NativeMusicSource.PauseAll();
    }

    /// <summary>
    /// The resume runs three frames later through a coroutine on this object, so OnDestroy's
    /// StopAllCoroutines can cancel it.
    /// </summary>
    public void ResumeAllMusic()
    {
        StartCoroutine(ResumeAllMusicEnumerator());
    }

    /// <summary>
    /// Raised when a music cut plays. It marks the frame busy for one frame so waiting sound and
    /// voice plays hold off.
    /// </summary>
    private void OnPlayMusicCut()
    {
        StartCoroutine(WaitSoundEnumeratorEndOfFrame());
    }

    private IEnumerator ResumeAllMusicEnumerator()
    {
        yield return null;
        yield return null;
        yield return null;

        NativeMusicSource.ResumeAll();
    }

    private bool IsPlayingMusic()
    {
        foreach (var item in musicSourceList)
        {
            if (item.IsPlaying())
            {
                return true;
            }
        }

        return false;
    }

    private bool IsPausedMusic()
    {
        foreach (var item in musicSourceList)
        {
            if (item.IsPaused())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Null-checked because OnDestroy calls this.
    /// </summary>
    public void StopAllMusic()
    {
        if (musicSourceList != null)
        {
            foreach (var item in musicSourceList)
            {
                if (item.IsPlaying())
                {
                    item.StopAudio();
                }
            }
        }
    }

    private bool IsPlaying(MusicType type)
    {
        foreach (var item in musicSourceList)
        {
            if (item.type == type && item.IsPlaying())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Always creates and registers a new music source; existing ones are not reused, and stopped
    /// ones are released and dropped first. It returns null only when the database has no entry
    /// for the type.
    /// </summary>
    private NativeMusicSource GetFreeGIUAudioSource(MusicType type)
    {
        AudioDatabase.MusicEntry data = AudioDatabase.Instance.GetAudioData(type);
        if (data == null)
        {
            return null;
        }

        // Finished sources are released in one pass and removed in a second pass with the same
        // test, since the set cannot be changed while it is being enumerated.
        foreach (var item in musicSourceList)
        {
            if (!item.IsPlaying() && !item.IsPaused())
            {
                item.Release();
            }
        }
        musicSourceList.RemoveWhere(item => !item.IsPlaying() && !item.IsPaused());

        // Native playback is chosen per entry from its playing mode.
        NativeMusicSource source = new NativeMusicSource(data.audioSource, this, gameObject.transform, type, data.playingMode == AudioDatabase.PlayingMode.Native_Android);
        musicSourceList.Add(source);

        return source;
    }

    #endregion Music

    #region Sound

    /// <summary>
    /// Loads each sound type in turn.
    /// </summary>
    public void Load(SoundType[] soundTypes)
    {
        for (int i = 0; i < soundTypes.Length; i++)
        {
            Load(soundTypes[i]);
        }
    }

    /// <summary>
    /// On Android or unknown platforms, a native sound is loaded once under its type name from
    /// "Sound/&lt;androidSoundName&gt;.&lt;extension&gt;". Other platforms only fetch the entry.
    /// </summary>
    public void Load(SoundType type)
    {
        AudioDatabase.SoundEntry audioData = AudioDatabase.Instance.GetAudioData(type);

        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Unknown)
        {
            if (audioData.nativeSound && !NativeSoundSource.IsLoaded(type.ToString(), NativeAudioType.Sound))
            {
                string path = "Sound";
                path += "/" + audioData.androidSoundName + "." + audioData.audioClipExtension;
                NativeSoundSource.Load(type.ToString(), path, NativeAudioType.Sound);
            }
        }
    }

    /// <summary>
    /// Counts only sources of the type that are playing with a position below 0.12, meaning ones
    /// that have only just started. A request while one is at 0.05 is dropped by Play, while at 0.2
    /// another copy may start.
    /// </summary>
    public bool IsPlaying(SoundType type)
    {
        foreach (var item in soundSourceList)
        {
            if (item.type == type && item.IsPlaying() && item.GetPosition() < 0.12f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The default pitch of 4 means "leave pitch alone", since PlaySound applies pitch only below
    /// 4. A native sound that was not preloaded logs an error and is loaded on the spot before the
    /// deferred play.
    /// </summary>
    public void Play(SoundType? type, Transform parent = null, float pitch = 4f)
    {
        if (type == null || IsPlaying(type.Value))
        {
            return;
        }

        AudioDatabase.SoundEntry audioData = AudioDatabase.Instance.GetAudioData(type.Value);

        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Unknown)
        {
            if (audioData.nativeSound)
            {
                if (!AndroidNativeAudioPlayer.IsLoaded(type.Value.ToString(), NativeAudioType.Sound))
                {
                    Logger.LogError("Ez a hang nincs előre betöltve: " + type);
                    Load(type.Value);
                }
            }
        }

        StartCoroutine(PlaySoundEnumerator(new SoundObject(type, audioData.nativeSound, pitch, parent)));
    }

    /// <summary>
    /// Keeps the busy flag set for exactly one frame.
    /// </summary>
    private IEnumerator WaitSoundEnumeratorEndOfFrame()
    {
        playingSoundInThisFrame = true;
        yield return null;
        playingSoundInThisFrame = false;
    }

    /// <summary>
    /// Starts at end of frame. Non-3D sounds keep waiting while another play holds the flag,
    /// whereas 3D sounds skip that wait. The flag is then held for one frame after playing.
    /// </summary>
    private IEnumerator PlaySoundEnumerator(SoundObject sound)
    {
        yield return new WaitForEndOfFrame();

        if (!sound.is3D)
        {
            while (playingSoundInThisFrame)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        playingSoundInThisFrame = true;

        PlaySound(sound);
        yield return null;
        playingSoundInThisFrame = false;
    }

    /// <summary>
    /// Carries a deferred play request. is3D follows from having a parent, so voice requests, which
    /// pass no parent, are never 3D.
    /// </summary>
    private class SoundObject
    {
        public SoundType? type;
        public bool nativeSound;
        public float pitch;
        public Transform parent;
        public bool is3D;

        public SoundObject(SoundType? type, bool nativeSound, float pitch, Transform parent = null)
        {
            this.type = type;
            this.nativeSound = nativeSound;
            this.pitch = pitch;
            this.parent = parent;
            is3D = parent != null;
        }
    }

    /// <summary>
    /// Any exception while creating or playing the source is logged instead of escaping the
    /// coroutine.
    /// </summary>
    private void PlaySound(SoundObject sound)
    {
        try
        {
            NativeSoundSource soundSource = GetFreeGIUAudioSource(sound.type.Value);
            soundSource.nativeSound = sound.nativeSound;

            if (soundSource != null)
            {
                if (sound.is3D)
                {
                    // A 3D sound is moved under the given parent at its local origin so it plays
                    // from that object.
                    soundSource.audioSource.transform.parent = sound.parent;
                    soundSource.audioSource.transform.localPosition = Vector3.zero;
                }

                if (sound.pitch < 4f)
                {
                    soundSource.SetPitch(sound.pitch);
                }

                soundSource.Play();

                if (sound.parent != null)
                {
                    // With default options, Unity's SendMessage reports an error if nothing on the
                    // parent has a Played method taking the source.
                    sound.parent.SendMessage("Played", soundSource);
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }

    /// <summary>
    /// Stop and Pause by sound type reach every source of the type whatever its state, while Resume
    /// touches only paused ones.
    /// </summary>
    public void Stop(SoundType type)
    {
        foreach (var item in soundSourceList)
        {
            if (item.type == type)
            {
                item.StopAudio();
            }
        }
    }

    public void Pause(SoundType type)
    {
        foreach (var item in soundSourceList)
        {
            if (item.type == type)
            {
                item.Pause();
            }
        }
    }

    public void Resume(SoundType type)
    {
        foreach (var item in soundSourceList)
        {
            if (item.IsPaused() && item.type == type)
            {
                item.Resume();
            }
        }
    }

    /// <summary>
    /// Always returns a new source. Existing sources that are not playing, or have lost their
    /// AudioSource, are removed and their objects destroyed rather than released. A source whose
    /// check throws is logged and kept.
    /// </summary>
    private NativeSoundSource GetFreeGIUAudioSource(SoundType type)
    {
        NativeSoundSource nativeSoundSource = null;
        AudioDatabase.SoundEntry data = AudioDatabase.Instance.GetAudioData(type);

        LinkedList<NativeSoundSource> removableList = new LinkedList<NativeSoundSource>();
        foreach (var item in soundSourceList)
        {
            try
            {
                if (!item.IsPlaying() || item.audioSource == null)
                {
                    removableList.AddLast(item);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        // The removal happens after enumeration ends, because the set cannot be modified while
        // foreach walks it.
        if (removableList != null && removableList.Count > 0 && removableList.First != null)
        {
            for (LinkedListNode<NativeSoundSource> node = removableList.First; node != null; node = node.Next)
            {
                soundSourceList.Remove(node.Value);
                if (node.Value != null && node.Value.audioSource != null && node.Value.audioSource.gameObject != null)
                {
                    Destroy(node.Value.audioSource.gameObject);
                }
            }
        }

        nativeSoundSource = new NativeSoundSource(data.audioSource, this, gameObject.transform, type);
        soundSourceList.Add(nativeSoundSource);
        return nativeSoundSource;
    }

    #endregion Sound

    #region Voice

    /// <summary>
    /// Which store is checked follows the platform and the native flag of the voice's equivalent
    /// sound entry, matching the branch used in Load.
    /// </summary>
    public bool IsLoaded(VoiceType type)
    {
        // A voice has no native flag of its own; the flag comes from its equivalent sound entry.
        AudioDatabase.VoiceEntry audioData = AudioDatabase.Instance.GetAudioData(type);
        AudioDatabase.SoundEntry soundAudioData = AudioDatabase.Instance.GetAudioData(audioData.eqvivalentSoundType);

        if (soundAudioData.nativeSound && (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Unknown))
        {
            return NativeVoiceSource.IsLoaded(type.ToString());
        }
        else
        {
            return voiceAudioDictionary.ContainsKey(type);
        }
    }

    /// <summary>
    /// On Android or unknown platforms, a native voice is loaded from persistent data under
    /// "Voice/&lt;type&gt;.&lt;extension&gt;". Every other case loads a clip through LoadWWW into
    /// the dictionary.
    /// </summary>
    public void Load(VoiceType type)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Unknown)
        {
            AudioDatabase.VoiceEntry audioData = AudioDatabase.Instance.GetAudioData(type);
            AudioDatabase.SoundEntry soundAudioData = AudioDatabase.Instance.GetAudioData(audioData.eqvivalentSoundType);

            if (soundAudioData.nativeSound)
            {
                if (!NativeVoiceSource.IsLoaded(type.ToString()))
                {
                    string file = type.ToString() + "." + audioData.extension.ToString();
                    NativeVoiceSource.Load(type.ToString(), Application.persistentDataPath + "/Voice/", file);
                }
            }
            else
            {
                StartCoroutine(LoadWWW(type));
            }
        }
        else
        {
            StartCoroutine(LoadWWW(type));
        }
    }

    /// <summary>
    /// The dictionary is checked both before and after the download. Two loads of one type can be
    /// in flight together, and without the second check Dictionary.Add would throw on the duplicate
    /// key.
    /// </summary>
    private IEnumerator LoadWWW(VoiceType type)
    {
        AudioClip existsClip = null;
        if (!voiceAudioDictionary.TryGetValue(type, out existsClip))
        {
            AudioDatabase.VoiceEntry audioData = AudioDatabase.Instance.GetAudioData(type);

            string file = type.ToString() + "." + audioData.extension.ToString();
            string path = "file:///" + Application.persistentDataPath + "/Voice/" + file;
            WWW www = new WWW(path);
            yield return www;
            // Decoded as WAV whatever the entry's extension, as a 2D, streamed clip.
            AudioClip audioClip = www.GetAudioClip(false, true, AudioType.WAV);
            audioClip.name = type.ToString();
            if (!voiceAudioDictionary.TryGetValue(type, out existsClip))
            {
                voiceAudioDictionary.Add(type, audioClip);
            }
        }
    }

    /// <summary>
    /// Same just-started test as for sounds; Play(VoiceType) does not consult it, so repeated voice
    /// requests all play.
    /// </summary>
    public bool IsPlaying(VoiceType type)
    {
        foreach (var item in voiceSourceList)
        {
            if (item.type == type && item.IsPlaying() && item.GetPosition() < 0.12f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Loads an unloaded native voice on demand and then defers the play. The SoundObject carries
    /// no type and no parent, so the voice type travels as a separate argument and the play always
    /// waits on the busy flag.
    /// </summary>
    public void Play(VoiceType? type, float pitch = 4f)
    {
        if (type == null)
        {
            return;
        }

        VoiceType notNullType = type.Value;
        AudioDatabase.VoiceEntry audioData = AudioDatabase.Instance.GetAudioData(notNullType);
        AudioDatabase.SoundEntry soundAudioData = AudioDatabase.Instance.GetAudioData(audioData.eqvivalentSoundType);

        if (PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Unknown)
        {
            if (soundAudioData.nativeSound && !NativeVoiceSource.IsLoaded(notNullType.ToString()))
            {
                Logger.LogError("Ez a hang nincs előre betöltve: " + type);
                Load(notNullType);
            }
        }

        StartCoroutine(PlayVoiceEnumerator(new SoundObject(null, soundAudioData.nativeSound, pitch), notNullType));
    }

    public void Stop(VoiceType type)
    {
        foreach (var item in voiceSourceList)
        {
            if (item.type == type)
            {
                item.StopAudio();
            }
        }
    }

    /// <summary>
    /// Follows the same end-of-frame and busy-flag sequence as sounds, but starts the actual play
    /// as its own coroutine.
    /// </summary>
    private IEnumerator PlayVoiceEnumerator(SoundObject sound, VoiceType type)
    {
        yield return new WaitForEndOfFrame();

        while (playingSoundInThisFrame)
        {
            yield return new WaitForEndOfFrame();
        }

        playingSoundInThisFrame = true;
        StartCoroutine(PlayVoice(sound, type));
        yield return null;
        playingSoundInThisFrame = false;
    }

    /// <summary>
    /// Off Android or unknown platforms the voice is never native. For non-native voices the clip
    /// is assigned only if LoadWWW has already stored it; otherwise no clip is assigned before
    /// Play.
    /// </summary>
    private IEnumerator PlayVoice(SoundObject sound, VoiceType type)
    {
        NativeVoiceSource soundSource = GetFreeGIUAudioSource(type);

        if (sound.pitch < 4f)
        {
            soundSource.SetPitch(sound.pitch);
        }

        bool nativeSound = PlatformChecker.PlatformType == PlatformTypes.Android || PlatformChecker.PlatformType == PlatformTypes.Unknown ? sound.nativeSound : false;
        soundSource.nativeSound = nativeSound;

        AudioClip audioClip;
        if (soundSource != null && !nativeSound && voiceAudioDictionary.TryGetValue(type, out audioClip) && soundSource.audioSource != null)
        {
            soundSource.audioSource.clip = voiceAudioDictionary[type];
        }

        soundSource.Play();
        yield return null;
    }

    /// <summary>
    /// Every voice source that is not playing is removed and its object destroyed. The new source
    /// is built from the equivalent sound's prefab, and the voice entry's volume is set directly on
    /// its AudioSource.
    /// </summary>
    private NativeVoiceSource GetFreeGIUAudioSource(VoiceType type)
    {
        NativeVoiceSource nativeSoundSource = null;
        AudioDatabase.VoiceEntry data = AudioDatabase.Instance.GetAudioData(type);
        AudioDatabase.SoundEntry soundAudioData = AudioDatabase.Instance.GetAudioData(data.eqvivalentSoundType);

        LinkedList<NativeVoiceSource> removableList = new LinkedList<NativeVoiceSource>();
        foreach (var item in voiceSourceList)
        {
            try
            {
                if (!item.IsPlaying())
                {
                    removableList.AddLast(item);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        if (removableList != null && removableList.Count > 0 && removableList.First != null)
        {
            for (LinkedListNode<NativeVoiceSource> node = removableList.First; node != null; node = node.Next)
            {
                voiceSourceList.Remove(node.Value);
                if (node.Value != null && node.Value.audioSource != null && node.Value.audioSource.gameObject != null)
                {
                    Destroy(node.Value.audioSource.gameObject);
                }
            }
        }

        nativeSoundSource = new NativeVoiceSource(soundAudioData.audioSource, this, gameObject.transform, type);
        nativeSoundSource.audioSource.volume = data.volume;
        voiceSourceList.Add(nativeSoundSource);

        return nativeSoundSource;
    }

    /// <summary>
    /// Clears both stores, the native one and the clip dictionary; removing a type that was never
    /// loaded does nothing in the dictionary.
    /// </summary>
    public void Unload(VoiceType type)
    {
        NativeVoiceSource.Unload(type);
        voiceAudioDictionary.Remove(type);
    }

    #endregion Voice
}
