using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Music, sound and voice entries, read from Resources/Audio/AudioDatabase.json when there are
/// none yet (a copy keeps its entries). Awake sets Instance. Each music and sound entry gets an
/// AudioSource child whose clip is a blank placeholder of the entry's length (one cut for music).
/// </summary>
public class AudioDatabase : MonoBehaviour
{
    public enum PlayingMode
    {
        Native_Android
    }

    [Serializable]
    public class MusicEntry
    {
        public MusicType type;
        public PlayingMode playingMode;
        public int androidMusicCutsNumber;
        public string androidMusicCutsPrefix;
        public string androidMusicCutsFolderName;
        public Audio.Extension androidMusicCutsExtension;
        public float length;
        [JsonIgnore]
        public AudioSource audioSource;
    }

    [Serializable]
    public class SoundEntry
    {
        public SoundType type;
        public bool nativeSound;
        public string androidSoundName;
        public Audio.Extension audioClipExtension;
        public float length;
        [JsonIgnore]
        public AudioSource audioSource;
    }

    [Serializable]
    public class VoiceEntry
    {
        public VoiceType type;
        public SoundType eqvivalentSoundType;
        public Audio.Extension extension;
        public float volume;
        public float minPitch;
        public float maxPitch;
    }

    private class Entries
    {
        public MusicEntry[] musicEntries;
        public SoundEntry[] soundEntries;
        public VoiceEntry[] voiceEntrties;
    }

    public static AudioDatabase Instance { get; private set; }

    public MusicEntry[] musicEntries;
    public SoundEntry[] soundEntries;
    public VoiceEntry[] voiceEntrties;

    void Awake()
    {
        Instance = this;

        if (soundEntries == null || soundEntries.Length == 0)
        {
            var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
            Entries entries = JsonSerializer.Deserialize<Entries>(Resources.Load<TextAsset>("Audio/AudioDatabase").text, options);
            musicEntries = entries.musicEntries;
            soundEntries = entries.soundEntries;
            voiceEntrties = entries.voiceEntrties;

            foreach (MusicEntry entry in musicEntries)
            {
                entry.audioSource = CreatePlaceholderSource(entry.type.ToString(), entry.length);
            }
            foreach (SoundEntry entry in soundEntries)
            {
                entry.audioSource = CreatePlaceholderSource(entry.type.ToString(), entry.length);
            }
        }
    }

    /// <summary>
    /// Null when the type has no entry.
    /// </summary>
    public MusicEntry GetAudioData(MusicType type)
    {
        return Array.Find(musicEntries, entry => entry.type == type);
    }

    public SoundEntry GetAudioData(SoundType type)
    {
        return Array.Find(soundEntries, entry => entry.type == type);
    }

    public VoiceEntry GetAudioData(VoiceType type)
    {
        return Array.Find(voiceEntrties, entry => entry.type == type);
    }

    /// <summary>
    /// A silent mono clip at 8000 Hz stands in for the art.
    /// </summary>
    private AudioSource CreatePlaceholderSource(string name, float length)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(transform);
        AudioSource source = child.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = AudioClip.Create(name, Mathf.RoundToInt(length * 8000), 1, 8000, false);
        return source;
    }
}
