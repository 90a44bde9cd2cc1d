using UnityEngine;

public class InputGuestureRotate : InputGuesture {
    int[] fingers;
    public Vector3 center = Vector3.zero;
    Vector3[] positionsPrevious;
    Vector3[] positionsCurrent;
    public float angleCurrent;
    public float anglePrevious;
    public float angleDelta;
    float minPhysicalDistance;

    /// <summary>
    /// pMinPhysicalDistance is compared against the average gap between consecutive fingers,
    /// divided by the screen DPI.
    /// </summary>
    public InputGuestureRotate(int[] pFingers, float pMinPhysicalDistance) {
        fingers = pFingers;
        minPhysicalDistance = pMinPhysicalDistance;

        positionsPrevious = new Vector3[fingers.Length];
        positionsCurrent = new Vector3[fingers.Length];
        
        // Log error if the number of fingers is less than 2
        if (pFingers.Length < 2) {
            Debug.LogError(">>> InputGuestureRotate: Not enought finger indexes. Needs 2 or more.");
        }
    }
    
    protected override void ProcessIdle() {
        base.ProcessIdle();
        
        // Iterate the fingers
        bool lPass = true;
        float lDistanceTotal = 0f;
        Vector3 lDistance = new Vector3();
        
        int i;
        for (i = 0; i < fingers.Length; i++) {
            // Check if it's pressing
            if (InputHelper.Tap_Down(fingers[i])) {
                InputHelper.Tap_Position(ref positionsCurrent[i], fingers[i]);
            }
            else {
                lPass = false;
                break;
            }
        }

        if (lPass) {
            // Screen.dpi reports 0 when the platform cannot tell. In that case 100 is used so the
            // division still works.
            float lDPI = Screen.dpi == 0 ? 100 : Screen.dpi;
            
            // Find distance between fingers.
            for (i = 1; i < fingers.Length; i++) {
                lDistance.x = (positionsCurrent[i].x - positionsCurrent[i - 1].x) / lDPI;
                lDistance.y = (positionsCurrent[i].y - positionsCurrent[i - 1].y) / lDPI;
                lDistanceTotal += lDistance.magnitude;
            }
            lDistanceTotal /= (fingers.Length - 1);
            
            // Make sure the distance between the contact points are bigger than the minimum physical distance
            if (lDistanceTotal < minPhysicalDistance) {
                lPass = false;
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
        
        // Save the last postion
        int i;
        // Snapshot of last frame's positions, taken before they are overwritten.
        for (i = 0; i < fingers.Length; i++) {
            positionsPrevious[i] = positionsCurrent[i];
        }
        
        // Get the posstions and check if it's still pressing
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

    /// <summary>
    /// __start fires before the angle is set, so the first Update measures from the starting pose.
    /// </summary>
    protected override void Start() {
        base.Start();
        
        ProcessAngle();
    }

    protected override void Update() {
        ProcessAngle();

        base.Update();
    }

    /// <summary>
    /// Angle in degrees of the first finger around the centroid, from -180 to 180. DeltaAngle wraps
    /// the change, so moving from 170 to -170 gives +20, not -340.
    /// </summary>
    protected void ProcessAngle() {
        // Calculate the center of the fingers
        center = Vector3.zero;
        int i;
        for (i = 0; i < fingers.Length; i++) {
            center += positionsCurrent[i];
        }
        center /= fingers.Length;
        
        // Calculate the angle
        anglePrevious = angleCurrent;
        angleCurrent = Mathf.Atan2(positionsCurrent[0].y - center.y,
                                   positionsCurrent[0].x - center.x) / Mathf.PI * 180f;

        // We have angles. let's now calculate the delta change
        angleDelta = Mathf.DeltaAngle(anglePrevious, angleCurrent);
    }
}
