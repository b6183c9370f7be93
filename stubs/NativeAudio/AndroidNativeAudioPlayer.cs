// Stand-in for the Android native audio player plug-in (SoundPool/MediaPlayer over JNI): loaded ids, streams, play state and volumes kept in memory.
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The device side of native playback. Ids are loaded per audio type from a path: a packaged asset
/// ("Sound/x.ogg", "Music/folder/x.ogg") or a rooted file path, which must exist. Each Play of a
/// loaded id opens a stream that keeps its own state, volume and pitch until it is stopped.
/// </summary>
public static class AndroidNativeAudioPlayer
{
    public enum StreamState
    {
        Playing,
        Paused,
        Stopped
    }

    public class Stream
    {
        public string id;
        public NativeAudioType type;
        public StreamState state;
        public float volume;
        public float pitch;
    }

    private static readonly Dictionary<NativeAudioType, Dictionary<string, string>> loaded = new Dictionary<NativeAudioType, Dictionary<string, string>>();
    private static readonly List<Stream> streams = new List<Stream>();

    /// <summary>
    /// Every stream opened since the last Reset, oldest first (stopped ones included).
    /// </summary>
    public static IReadOnlyList<Stream> Streams
    {
        get { return streams; }
    }

    /// <summary>
    /// Forgets every stream and loaded id (a fresh device).
    /// </summary>
    public static void Reset()
    {
        loaded.Clear();
        streams.Clear();
    }

    /// <summary>
    /// Streams are opened as sounds are played, so the stream count needs no bookkeeping here.
    /// </summary>
    public static void Initialize(int streamNumber, NativeAudioType type)
    {
    }

    /// <summary>
    /// A rooted path is a file on the device and must exist; other paths are packaged assets.
    /// </summary>
    public static bool Load(string id, string path, NativeAudioType type)
    {
        if (Path.IsPathRooted(path) && !File.Exists(path))
        {
            return false;
        }

        if (!loaded.ContainsKey(type))
        {
            loaded[type] = new Dictionary<string, string>();
        }
        loaded[type][id] = path;
        return true;
    }

    public static bool IsLoaded(string id, NativeAudioType type)
    {
        return loaded.ContainsKey(type) && loaded[type].ContainsKey(id);
    }

    /// <summary>
    /// The path the id was loaded from, or null.
    /// </summary>
    public static string GetPath(string id, NativeAudioType type)
    {
        string path;
        return IsLoaded(id, type) && loaded[type].TryGetValue(id, out path) ? path : null;
    }

    public static void Unload(string id, NativeAudioType type)
    {
        if (loaded.ContainsKey(type))
        {
            loaded[type].Remove(id);
        }
    }

    public static void UnloadAll(NativeAudioType type)
    {
        loaded.Remove(type);
    }

    /// <summary>
    /// Opens a playing stream; null when the id is not loaded.
    /// </summary>
    public static Stream Play(string id, NativeAudioType type, float volume, float pitch)
    {
        if (!IsLoaded(id, type))
        {
            return null;
        }

        Stream stream = new Stream { id = id, type = type, state = StreamState.Playing, volume = volume, pitch = pitch };
        streams.Add(stream);
        return stream;
    }

    public static void Pause(Stream stream)
    {
        if (stream.state == StreamState.Playing)
        {
            stream.state = StreamState.Paused;
        }
    }

    public static void Resume(Stream stream)
    {
        if (stream.state == StreamState.Paused)
        {
            stream.state = StreamState.Playing;
        }
    }

    public static void Stop(Stream stream)
    {
        stream.state = StreamState.Stopped;
    }

    public static void SetVolume(Stream stream, float volume)
    {
        stream.volume = volume;
    }

    public static void SetPitch(Stream stream, float pitch)
    {
        stream.pitch = pitch;
    }
}
