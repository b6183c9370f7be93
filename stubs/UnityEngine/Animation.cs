// Stand-in for the Unity engine: Animator (records states and parameters), AnimationCurve, ParticleSystem.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// No state machine runs here: the animator records what the game asks of it. currentState is the
    /// last state given to Play/CrossFade; playedStates and triggerHistory list every call; a trigger
    /// stays set (IsTriggerSet) until ResetTrigger, as there are no transitions to consume it.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        [NonSerialized] private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private readonly HashSet<string> triggers = new HashSet<string>();

        /// <summary>The last state played or cross-faded to (null before any).</summary>
        [NonSerialized] public string currentState;

        /// <summary>Every state given to Play/CrossFade, in order.</summary>
        [NonSerialized] public readonly List<string> playedStates = new List<string>();

        /// <summary>Every trigger set, in order.</summary>
        [NonSerialized] public readonly List<string> triggerHistory = new List<string>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The engine's hash of a name (CRC-32 of its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            int hash = (int)~crc;
            names[hash] = name;
            return hash;
        }

        private static string NameOf(int hash)
        {
            return names.TryGetValue(hash, out string n) ? n : hash.ToString();
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            playedStates.Add(stateName);
        }

        public void Play(int stateNameHash) => Play(NameOf(stateNameHash));
        public void Play(int stateNameHash, int layer) => Play(NameOf(stateNameHash));
        public void Play(int stateNameHash, int layer, float normalizedTime) => Play(NameOf(stateNameHash));

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) => Play(NameOf(stateHashName));
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer) => Play(NameOf(stateHashName));

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            triggerHistory.Add(name);
        }

        public void SetTrigger(int id) => SetTrigger(NameOf(id));
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void ResetTrigger(int id) => ResetTrigger(NameOf(id));

        /// <summary>True while the trigger is set (since SetTrigger, until ResetTrigger).</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetBool(int id, bool value) => SetBool(NameOf(id), value);
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public bool GetBool(int id) => GetBool(NameOf(id));
        public void SetInteger(string name, int value) => ints[name] = value;
        public void SetInteger(int id, int value) => SetInteger(NameOf(id), value);
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public int GetInteger(int id) => GetInteger(NameOf(id));
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetFloat(int id, float value) => SetFloat(NameOf(id), value);
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public float GetFloat(int id) => GetFloat(NameOf(id));

        public void Rebind()
        {
            bools.Clear();
            ints.Clear();
            floats.Clear();
            triggers.Clear();
            currentState = null;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>A curve through keys; Evaluate interpolates linearly and holds the end values outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys.AddRange(keys);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return Linear(timeStart, valueStart, timeEnd, valueEnd);
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length
        {
            get { return m_Keys.Count; }
        }

        public Keyframe this[int index]
        {
            get { return m_Keys[index]; }
        }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            int i = m_Keys.FindIndex(k => k.time > key.time);
            if (i < 0)
            {
                i = m_Keys.Count;
            }
            m_Keys.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Count; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return m_Keys[m_Keys.Count - 1].value;
        }
    }

    /// <summary>Particles are not simulated; the system records whether it is playing.</summary>
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public bool isStopped
        {
            get { return !playing; }
        }

        public void Play() => playing = true;
        public void Play(bool withChildren) => Play();
        public void Stop() => playing = false;
        public void Stop(bool withChildren) => Stop();
        public void Pause() => playing = false;
        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }
    }
}
