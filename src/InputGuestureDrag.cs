/*
 * Drag with one or more fingers. While idle, it starts once every listed finger is down and the
 * averaged position lies inside the given area. While started, it keeps reading finger positions
 * and raises updates with the averaged position and its per-frame delta. It stops as soon as any
 * finger lifts.
 */
using UnityEngine;

public class InputGuestureDrag : InputGuesture {
    /// <summary>
    /// Finger indexes passed to InputHelper. positions keeps one slot per entry, in the same order,
    /// and a slot for a finger not read this frame keeps its last value.
    /// </summary>
    int[] fingers;
    Vector3[] positions;
    Vector3 positionPrevious = Vector3.zero;
    public Vector3 position = Vector3.zero;
    public Vector3 delta = Vector3.zero;
    Rect area;

    public InputGuestureDrag(int[] pFingers, Rect pArea) {
        fingers = pFingers;
        area = pArea;

        positions = new Vector3[fingers.Length];
        if (pFingers.Length < 1) {
            Debug.LogError(">>> InputGuestureDrag: Not enought finger indexes. Needs 1 or more.");
        }
    }

    protected override void ProcessIdle() {
        base.ProcessIdle();

        bool lPass = true;

        // Iterate the fingers
        int i;
        for (i = 0; i < fingers.Length; i++) {
            // Check if it's pressing
            if (InputHelper.Tap_Down(fingers[i])) {
                InputHelper.Tap_Position(ref positions[i], fingers[i]);
                // The average is recomputed after each finger is read and lPass is overwritten
                // each time, so only the area test after the last finger decides the start.
                ProcessPosition();
                
                // Check if the position is in the predefined area
                lPass = area.Contains(position);
            }
            else {
                // Any finger that is not down cancels the start for this frame, and the fingers
                // after it are not read.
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
        
        bool lPass = true;
        
        // Iterate the fingers
        int i;
        for (i = 0; i < fingers.Length; i++) {
            // Check if it's pressing
            if (InputHelper.Tap_Down(fingers[i])) {
                InputHelper.Tap_Position(ref positions[i], fingers[i]);
            }
            else {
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
        
        // base.Start has already raised __start, so start listeners see the position from the last
        // idle check; afterwards positionPrevious is aligned with position.
        ProcessPosition();
        positionPrevious = position;
    }

    protected override void Update() {
        // Position is refreshed before base.Update raises __update, so listeners get this frame's
        // position and delta.
        ProcessPosition();

        base.Update();
    }

    /// <summary>
    /// Averages the stored finger positions. For example, fingers at (0,0) and (10,20) give (5,10);
    /// if the previous average was (3,10), delta is (2,0).
    /// </summary>
    protected void ProcessPosition() {
        // Reset positions
        positionPrevious = position;
        position = Vector3.zero;

        // Sum all contact points
        int i;
        for (i = 0; i < fingers.Length; i++) {
            position += positions[i];
        }

        // Divide the contact points to get the exact position
        position /= fingers.Length;
        
        delta = position - positionPrevious;
    }
}
