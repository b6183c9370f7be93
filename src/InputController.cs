using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns touches, the left mouse button and the space key into game input, and the Escape (Android
/// back) key into Back. A press released within holdTime is a Jump; a longer press sends HoldDown
/// when holdTime passes and HoldUp on release. Lives in every scene with back buttons.
/// </summary>
public class InputController : MonoBehaviour
{
    public static InputController Instance { get; private set; }

    public bool inputEnaled = true;
    public float holdTime = 0.3f;

    /// <summary>
    /// Game time of the last press, the moment a Jump or HoldUp was started.
    /// </summary>
    public float PressTime { get; private set; }

    private List<IInputListener> listeners = new List<IInputListener>();
    private bool pressed;
    private bool holdSent;
    private float pressUnscaledTime;

    void Awake()
    {
        Instance = this;
    }

    public void AddInputListener(IInputListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveInputListener(IInputListener listener)
    {
        listeners.Remove(listener);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Send(InputEventType.Back);
        }

        bool down;
        bool up;
        if (Input.touchCount > 0)
        {
            TouchPhase phase = Input.GetTouch(0).phase;
            down = phase == TouchPhase.Began;
            up = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
        }
        else
        {
            down = Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space);
            up = Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.Space);
        }

        if (down && !pressed)
        {
            pressed = true;
            holdSent = false;
            PressTime = Time.time;
            pressUnscaledTime = Time.unscaledTime;
        }
        if (pressed && !holdSent && !up && Time.unscaledTime - pressUnscaledTime >= holdTime)
        {
            holdSent = true;
            Send(InputEventType.HoldDown);
        }
        if (pressed && up)
        {
            pressed = false;
            Send(holdSent ? InputEventType.HoldUp : InputEventType.Jump);
        }
    }

    /// <summary>
    /// Listeners whose object was destroyed are dropped instead of called.
    /// </summary>
    private void Send(InputEventType inputType)
    {
        if (!inputEnaled)
        {
            return;
        }
        foreach (var listener in listeners.ToArray())
        {
            var listenerObject = listener as Object;
            if (!ReferenceEquals(listenerObject, null) && listenerObject == null)
            {
                listeners.Remove(listener);
                continue;
            }
            listener.InputOccured(inputType);
        }
    }
}
