/*
 * Pinch with two or more fingers. It starts when every listed finger is down. Each frame it then
 * measures the mean distance of the fingers from their centroid and raises updates with that
 * length and its change since the previous frame. It stops when any finger lifts. The length stays
 * in whatever units InputHelper.Tap_Position returns.
 */
using UnityEngine;

public class InputGuesturePinch : InputGuesture {
    int[] fingers;
    public Vector3 center = Vector3.zero;
    float lengthPrevious;
    public float length;
    public float delta;
    Vector3[] positionsCurrent;

    public InputGuesturePinch(int[] pFingers) {
        fingers = pFingers;
        positionsCurrent = new Vector3[fingers.Length];

        // Log error if the number of fingers is less than 2
        if (pFingers.Length < 2) {
            Debug.LogError(">>> InputGuesturePinch: Not enought finger indexes. Needs 2 or more.");
        }
    }
    
    protected override void ProcessIdle() {
        base.ProcessIdle();

        // Iterate the fingers
        bool lPass = true;
        int i;
        for (i = 0; i < fingers.Length; i++) {
            // Check if it's pressing
            if (InputHelper.Tap_Down(fingers[i])) {
                InputHelper.Tap_Position(ref positionsCurrent[i], fingers[i]);
            }
            else {
                // A lifted finger keeps the gesture idle; positions read before it are kept for
                // the next attempt.
                lPass = false;
                break;
            }
        }
        
        if (lPass) {
            Start();
        }
    }
    
    protected override void ProcessStarted() {
        base.ProcessStarted();

        // Iterate the fingers
        bool lPass = true;
        int i;
        for (i = 0; i < fingers.Length; i++) {
            // Check if it's pressing
            if (InputHelper.Tap_Down(fingers[i])) {
                InputHelper.Tap_Position(ref positionsCurrent[i], fingers[i]);
            } else {
                lPass = false;
                break;
            }
        }

        if (lPass) {
            Update();
        }
        else {
            Stop();
        }
    }

    protected override void Start() {
        base.Start();

        // Runs after base.Start has raised __start. lengthPrevious and delta are then reset, so
        // the first update measures change from this frame's spread and not from an older gesture.
        ProcessLength();
        lengthPrevious = length;
        delta = 0f;
    }

    protected override void Update() {
        // length and delta are refreshed before __update fires.
        ProcessLength();

        base.Update();
    }

    /// <summary>
    /// For example, fingers at (0,0) and (100,0) give center (50,0) and length 50; if they move to
    /// (0,0) and (120,0), center is (60,0), length is 60 and delta is 10.
    /// </summary>
    protected void ProcessLength() {
        // Reset the center
        center = Vector3.zero;
        
        // Calculate the center of the fingers
        int i = 0;
        for (; i < fingers.Length; i++) {
            center += positionsCurrent[i];
        }
        center /= fingers.Length;

        // Calculate current distance from center
        lengthPrevious = length;
        length = 0f;
        
        i = 0;
        for (; i < fingers.Length; i++) {
            length += Vector3.Distance(positionsCurrent[i], center);
        }

        length /= fingers.Length;

        delta = length - lengthPrevious;
    }
}
