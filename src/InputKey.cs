/*
 * Holds the pressed and released handlers registered for one KeyCode. InputManager keeps one entry
 * per key, raises the events from its per-frame poll, and uses scope to decide which keys a Flush
 * removes.
 */
using UnityEngine;

public class InputKey {
    public KeyCode key;
    /// <summary>
    /// Scene keys are removed by Flush(Scene); a Global flush removes every key regardless of
    /// scope.
    /// </summary>
    public InputManager.InputScope scope = InputManager.InputScope.Scene;
    
    public delegate void InputKeyCallback();
    public event InputKeyCallback __pressed;
    public event InputKeyCallback __released;
    
    public InputKey(KeyCode pKey) {
        key = pKey;
    }

    public void Dispose() {
        __pressed = null;
        __released = null;
    }

    public void Pressed() {
        if (__pressed != null) {
            __pressed();
        }
    }

    public void Released() {
        if (__released != null) {
            __released();
        }
    }

    /// <summary>
    /// Same effect as Dispose.
    /// </summary>
    public void Clear() {
        __pressed = null;
        __released = null;
    }
}
