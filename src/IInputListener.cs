/*
 * Receives InputEventType values through a single InputOccured callback.
 */
using UnityEngine;

public interface IInputListener {
    void InputOccured(InputEventType inputType);
}
