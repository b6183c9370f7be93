// Stand-in for the Unity engine: AudioClip (real sample buffer), AudioSource (playback follows Runner time).
using System;

namespace UnityEngine
{
    public enum AudioType
    {
        WAV = 20
    }

    /// <summary>Sound data: interleaved float samples (channels per frame), as in the engine.</summary>
    public sealed class AudioClip : Object
    {
        private float[] data;

        private AudioClip()
        {
        }

        /// <summary>Length in sample frames (per channel).</summary>
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency == 0 ? 0f : (float)samples / frequency; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0 || frequency <= 0 || lengthSamples < 0)
            {
                throw new ArgumentException("AudioClip.Create: invalid length, channels or frequency");
            }
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                data = new float[(long)lengthSamples * channels]
            };
        }

        /// <summary>Copies samples from the frame offsetSamples on into the array (wrapping to the start, as the engine does).</summary>
        public bool GetData(float[] target, int offsetSamples)
        {
            if (data.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * channels;
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = data[(start + i) % data.Length];
            }
            return true;
        }

        /// <summary>Writes samples from the frame offsetSamples on (wrapping to the start).</summary>
        public bool SetData(float[] source, int offsetSamples)
        {
            if (data.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * channels;
            for (int i = 0; i < source.Length; i++)
            {
                data[(start + i) % data.Length] = source[i];
            }
            return true;
        }
    }

    /// <summary>
    /// Plays a clip on the Runner's clock: time advances with Time.unscaledDeltaTime * pitch while playing;
    /// at the clip's end playback stops (or wraps when loop). Nothing is heard.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float position;
        [NonSerialized] private float lastTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return playing && !paused;
            }
        }

        public void Play()
        {
            Advance();
            playing = m_Clip != null;
            paused = false;
            position = 0f;
            lastTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
        }

        public void Pause()
        {
            Advance();
            paused = true;
        }

        public void UnPause()
        {
            Advance();
            paused = false;
        }

        private void OnDisable()
        {
            Stop();
        }

        private void OnEnable()
        {
            lastTime = Time.unscaledTime;
            if (m_PlayOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        /// <summary>Moves the position on by the frames run since it was last looked at.</summary>
        private void Advance()
        {
            float now = Time.unscaledTime;
            float elapsed = now - lastTime;
            lastTime = now;
            if (elapsed <= 0f)
            {
                return;
            }
            if (!playing || paused || m_Clip == null)
            {
                return;
            }
            position += elapsed * m_Pitch;
            float length = m_Clip.length;
            if (position >= length)
            {
                if (m_Loop && length > 0f)
                {
                    position %= length;
                }
                else
                {
                    playing = false;
                    position = 0f;
                }
            }
        }
    }
}
