// Stand-in for the Unity engine: Input (mouse, touches, keys) — state set by tests or the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }
    }

    /// <summary>
    /// Input read by the game. The host/tests set it with SetMousePosition, SetMouseButton, AddTouch/SetTouch,
    /// PressKey/ReleaseKey. "Down"/"Up" states last one frame: Runner.Tick clears them after the frame,
    /// touches in Began become Stationary and Ended/Canceled touches are removed.
    /// </summary>
    public static class Input
    {
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsUp = new bool[3];
        private static readonly List<Touch> touches = new List<Touch>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touches.Count)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return touches[index];
        }

        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        // ---- driving (tests and the host) ----

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>Presses or releases a mouse button; a change gives Down/Up for the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (buttons[button] == pressed)
            {
                return;
            }
            buttons[button] = pressed;
            if (pressed)
            {
                buttonsDown[button] = true;
            }
            else
            {
                buttonsUp[button] = true;
            }
        }

        /// <summary>Adds a touch (phase Began unless given).</summary>
        public static void AddTouch(Vector2 position, TouchPhase phase = TouchPhase.Began, int fingerId = -1)
        {
            touches.Add(new Touch(fingerId < 0 ? touches.Count : fingerId, position, phase));
        }

        /// <summary>Changes the phase/position of the touch with that finger id (adds it if missing).</summary>
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            int i = touches.FindIndex(t => t.fingerId == fingerId);
            Touch touch = new Touch(fingerId, position, phase);
            if (i < 0)
            {
                touches.Add(touch);
            }
            else
            {
                touches[i] = touch;
            }
        }

        /// <summary>Presses a key (held until ReleaseKey): GetKeyDown for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            if (keys.Add(key))
            {
                keysDown.Add(key);
            }
        }

        /// <summary>Releases a key: GetKeyUp for the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            if (keys.Remove(key))
            {
                keysUp.Add(key);
            }
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                buttonsDown[i] = false;
                buttonsUp[i] = false;
            }
            keysDown.Clear();
            keysUp.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++)
            {
                Touch t = touches[i];
                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved)
                {
                    t.phase = TouchPhase.Stationary;
                    touches[i] = t;
                }
            }
        }

        internal static void ResetState()
        {
            EndFrame();
            touches.Clear();
            keys.Clear();
            for (int i = 0; i < 3; i++)
            {
                buttons[i] = false;
            }
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32
    }
}
