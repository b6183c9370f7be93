// Stand-in for the Unity engine: coroutines and yield instructions (null, WaitForSeconds, WaitForEndOfFrame, nested).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yield it to wait for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool stopped;
        internal bool completed;
        internal object waitingOn;
        internal int yieldFrame;
        internal float resumeTime;
        internal int endOfFrame;

        internal Coroutine()
        {
        }
    }

    /// <summary>Waits the given seconds of scaled time (Time.timeScale 0 freezes it).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Resumes after the frame's LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A yield instruction that waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (mb.destroyed || !mb.gameObjectValue.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            mb.coroutines.Add(co);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour mb, Coroutine co)
        {
            if (co != null && ReferenceEquals(co.owner, mb))
            {
                Finish(co, false);
            }
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.coroutines.ToArray())
            {
                Finish(co, false);
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running)
            {
                co.stopped = true;
            }
            running.Clear();
        }

        private static void Finish(Coroutine co, bool completed)
        {
            if (co.stopped)
            {
                return;
            }
            co.stopped = true;
            co.completed = completed;
            running.Remove(co);
            co.owner.coroutines.Remove(co);
            if (completed)
            {
                // Coroutines waiting on this one go on at once, as in the engine.
                foreach (Coroutine waiter in running.Where(w => ReferenceEquals(w.waitingOn, co)).ToArray())
                {
                    waiter.waitingOn = null;
                    Step(waiter);
                }
            }
        }

        /// <summary>Runs the coroutine until its next yield, and records what it waits for.</summary>
        private static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Runner.RecordException(e);
                    Finish(co, false);
                    return;
                }
                if (co.stopped)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co, true);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other)
                {
                    if (other.completed)
                    {
                        continue;
                    }
                    co.waitingOn = other;
                    return;
                }
                co.waitingOn = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    co.resumeTime = Time.time + w.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.endOfFrame = Runner.inFrame && !Runner.inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                }
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            object w = co.waitingOn;
            if (w is Coroutine other)
            {
                return other.completed;
            }
            if (w is WaitForEndOfFrame)
            {
                return false;
            }
            if (Time.frameCount <= co.yieldFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.resumeTime;
            }
            return true;
        }

        internal static void RunFramePhase()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.stopped && Ready(co))
                {
                    Step(co);
                }
            }
        }

        internal static void RunEndOfFramePhase()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.stopped && co.waitingOn is WaitForEndOfFrame && Time.frameCount >= co.endOfFrame)
                {
                    Step(co);
                }
            }
        }
    }
}
