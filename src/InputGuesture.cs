/*
 * Base state machine for gestures, with the states Idle and Started. InputManager.Guestures_Update
 * calls Process each frame. Subclasses override ProcessIdle to detect a start and call Start, and
 * ProcessStarted to call Update or Stop. Each of these raises its matching event, so listeners
 * follow the gesture's progress.
 */
using UnityEngine;

public class InputGuesture {
    /// <summary>
    /// Defaults to false, so Process does nothing until a caller sets it.
    /// </summary>
    public bool active;
    public State state;

    public enum State {
        Idle,
        Started
    }

    public delegate void InputGuestureCallback(InputGuesture pGuesture);
    public event InputGuestureCallback __start;
    public event InputGuestureCallback __stop;
    public event InputGuestureCallback __update;

    public InputGuesture() {
        active = false;
        state = State.Idle;
    }

    public virtual bool Process() {
        if (active) {
            switch (state) {
            case State.Idle:
                ProcessIdle();
                break;
            case State.Started:
                ProcessStarted();
                break;
            }
        }

        // True means the gesture is still in progress after this frame; InputManager stops
        // processing later gestures when it gets true.
        return state != State.Idle;
    }

    protected virtual void ProcessIdle() {
    }

    protected virtual void ProcessStarted() {
    }

    protected virtual void Start() {
        // State changes before __start fires, so a listener that reads state sees Started.
        state = State.Started;

        if (__start != null) {
            __start(this);
        }
    }

    protected virtual void Update() {
        if (__update != null) {
            __update(this);
        }
    }

    protected virtual void Stop() {
        state = State.Idle;

        if (__stop != null) {
            __stop(this);
        }
    }

    /// <summary>
    /// Returns to Idle without raising __stop, unlike Stop.
    /// </summary>
    public virtual void Cancel() {
        state = State.Idle;
    }

    public virtual void Dispose() {
        __start = null;
        __update = null;
        __stop = null;
    }
}
