// Stand-in for the Unity engine: Animator (records the states played and triggers set; parameters are ignored), AnimationCurve, ParticleSystem.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// No state machine runs here: playedStates and triggerHistory list every state played and every
    /// trigger set; bool parameters are accepted and dropped.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        /// <summary>Every state given to Play/CrossFade, in order.</summary>
        [NonSerialized] public readonly List<string> playedStates = new List<string>();

        /// <summary>Every trigger set, in order.</summary>
        [NonSerialized] public readonly List<string> triggerHistory = new List<string>();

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
            return (int)~crc;
        }

        public void Play(string stateName)
        {
            playedStates.Add(stateName);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName);

        public void SetTrigger(string name)
        {
            triggerHistory.Add(name);
        }

        public void SetBool(string name, bool value)
        {
        }

        public void SetBool(int id, bool value)
        {
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>A curve through keys; Evaluate interpolates linearly and holds the end values outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = (Keyframe[])keys.Clone();
            Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }

    /// <summary>Particles are not simulated.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Stop()
        {
        }
    }
}
