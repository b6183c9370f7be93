// Stand-in for the Unity engine: WWW for local files (file:// URLs or paths) and a WAV reader (8/16-bit integer or 32-bit float PCM).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Reads a local file at once, in the constructor, so a coroutine yielding it does not wait.
    /// Other URLs give no data, as a download without a network would.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly byte[] data;
        private readonly string url;

        public WWW(string url)
        {
            this.url = url;
            string path = LocalPath(url);
            if (path != null && File.Exists(path))
            {
                data = File.ReadAllBytes(path);
            }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        /// <summary>The downloaded WAV as a clip; an empty clip when the data is missing or not PCM WAV.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            string clipName = "";
            AudioClip clip = data == null ? null : WavFile.Read(data, clipName);
            if (clip == null)
            {
                Debug.LogError("Error: Cannot create FMOD::Sound instance for resource " + url);
                return AudioClip.Create(clipName, 0, 1, 44100, stream);
            }
            return clip;
        }

        private static string LocalPath(string url)
        {
            if (url == null)
            {
                return null;
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string p = url.Substring(7);
                return Uri.UnescapeDataString(p.StartsWith("/") || Path.IsPathRooted(p) ? p : "/" + p);
            }
            if (url.Contains("://"))
            {
                return null;
            }
            return url;
        }
    }

    /// <summary>Reads RIFF/WAVE files with 8/16-bit integer or 32-bit float PCM data.</summary>
    internal static class WavFile
    {
        internal static AudioClip Read(byte[] bytes, string name)
        {
            if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
            {
                return null;
            }
            int pos = 12;
            int format = 0, channels = 0, rate = 0, bits = 0;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(bytes, body);
                    channels = BitConverter.ToInt16(bytes, body + 2);
                    rate = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToInt16(bytes, body + 14);
                }
                else if (id == "data" && channels > 0)
                {
                    size = Math.Min(size, bytes.Length - body);
                    int bytesPerSample = bits / 8;
                    if (bytesPerSample == 0 || !(format == 1 && (bits == 8 || bits == 16) || format == 3 && bits == 32))
                    {
                        return null;
                    }
                    int count = size / bytesPerSample;
                    float[] samples = new float[count - count % channels];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        int at = body + i * bytesPerSample;
                        samples[i] = bits == 16 ? BitConverter.ToInt16(bytes, at) / 32768f
                            : bits == 8 ? (bytes[at] - 128) / 128f
                            : BitConverter.ToSingle(bytes, at);
                    }
                    AudioClip clip = AudioClip.Create(name, samples.Length / channels, channels, rate, false);
                    if (samples.Length > 0)
                    {
                        clip.SetData(samples, 0);
                    }
                    return clip;
                }
                pos = body + size + (size & 1);
            }
            return null;
        }
    }
}
