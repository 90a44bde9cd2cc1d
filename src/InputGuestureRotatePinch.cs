/*
 * Gesture with two or more fingers that becomes either a rotation or a pinch. While idle with all
 * fingers down, it first watches a parsing window. Passing the angle threshold picks Rotating;
 * otherwise passing the distance threshold picks Pinching; otherwise, after the time limit, the
 * fallback mode is used. Only then does it start. While started, it reports either the angle of
 * the first finger around the centroid or the mean finger spread in dpi-scaled units, and it stops
 * when any finger lifts.
 */
using UnityEngine;

public class InputGuestureRotatePinch : InputGuesture {
	/// <summary>
	/// Used when Screen.dpi reports 0.
	/// </summary>
	const float DPI_DEFAULT = 160f;
    int[] fingers;

    public enum Mode {
        Rotating,
        Pinching
    }
    /// <summary>
    /// Chosen during parsing and kept until the next parse. Start and Update compute only the
    /// measurement for this mode, so the other mode's fields keep stale values.
    /// </summary>
    public Mode mode;

    public Vector3 center = Vector3.zero;
    Vector3[] positionsPrevious;
    Vector3[] positionsCurrent;

    public float angleCurrent;
    public float anglePrevious;
    public float angleDelta;

    public float distanceCurrent;
    public float distancePrevious;
    public float distanceDelta;

    /// <summary>
    /// True while the gesture is being classified; reset whenever a finger lifts before
    /// classification ends.
    /// </summary>
    bool parsing;
    float parseTime;
    float parseTimeTotal;
    float parseAngle;
    float parseDistance;
    Mode parseMode;

    float parseStartAngle;
    float parseStartDistance;

    float unitConversion = 1f;
	float dpi = DPI_DEFAULT;

    /// <summary>
    /// pParseTime is in seconds, pParseAngle is in degrees, and pParseDistance is in the dpi-scaled
    /// units of ProcessDistance.
    /// </summary>
    public InputGuestureRotatePinch(int[] pFingers, Mode pParseModeFallback, float pParseTime = 1.5f, float pParseAngle = 8, float pParseDistance = 1f) {
        fingers = pFingers;

        // Parse
        parseTime = 0f;
        parseTimeTotal = pParseTime;
        parseAngle = pParseAngle;
        parseDistance = pParseDistance;
        parseMode = pParseModeFallback;

        positionsPrevious = new Vector3[fingers.Length];
        positionsCurrent = new Vector3[fingers.Length];

        unitConversion = 1 / Screen.height;
		// dpi is read once here, so later changes to Screen.dpi are not seen.
		dpi = Screen.dpi == 0 ? DPI_DEFAULT : Screen.dpi;

        // Log error if the number of fingers is less than 2
        if (pFingers.Length < 2) {
            Debug.LogError(">>> InputGuestureRotate: Not enought finger indexes. Needs 2 or more.");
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
                lPass = false;
                break;
            }
        }
        
        if (lPass) {
            // The center must be computed before angle and distance, because both are measured
            // from it.
            ProcessCenter();
            ProcessAngle();
            ProcessDistance();

            // Check if need to parse gesture
            if (!parsing) {
                // On the first frame with all fingers down, only the baseline is recorded, so
                // starting takes at least two such frames.
                parseTime = 0f;
                parsing = true;

                parseStartAngle = angleCurrent;
                parseStartDistance = distanceCurrent;
            }

            else {
                // Time accumulates only from the second frame of parsing onward.
                parseTime += Time.deltaTime;

                angleDelta = Mathf.DeltaAngle(parseStartAngle, angleCurrent);
                distanceDelta = distanceCurrent - parseStartDistance;

                // Satisfy the parse angle
                if (Mathf.Abs(angleDelta) >= parseAngle) {
                    // Angle is tested first, so when both thresholds are passed in the same frame
                    // the gesture becomes Rotating. For example, with parseAngle 8, a baseline of
                    // 10 degrees and a current angle of 20 degrees, angleDelta is 10 and Rotating
                    // is picked.
                    mode = Mode.Rotating;
                    parsing = false;
                }

                // Satisfy the parse distance
                else if (Mathf.Abs(distanceDelta) >= parseDistance) {
                    // For example, at 160 dpi with parseDistance 1, two fingers spreading from 160
                    // to 480 pixels apart go from a mean distance of 0.5 to 1.5, so distanceDelta
                    // is 1.0 and Pinching is picked.
                    mode = Mode.Pinching;
                    parsing = false;
                }

                // Maximum parse time was reached
                else if (parseTime >= parseTimeTotal) {
                    // No threshold was reached in time, so the fallback mode given to the
                    // constructor is used.
                    mode = parseMode;
                    parsing = false;
                }
            }
        }

        // Cancel all parsing
        else if (parsing) {
            // A finger lifted, so the next frame with all fingers down records a new baseline.
            parsing = false;
        }
        
        // Parsing ended this frame with a mode chosen, so the gesture starts at once, in the same
        // frame.
        if (lPass && !parsing) {
            Start();
        }
    }
    
    protected override void ProcessStarted() {
        base.ProcessStarted();
        
        // Iterate the fingers
        bool lPass = true;
        
        // Save the last postion
        int i;
        // positionsPrevious is a copy of last frame's positions, taken before the new read.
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

    protected override void Start() {
        base.Start();

        // base.Start has already raised __start, so start listeners see the values from this
        // frame's idle checks.
        ProcessCenter();

        switch (mode) {
        case Mode.Rotating:
            // Positions have not changed since the idle check earlier this frame, so angleDelta
            // comes out as 0 here.
            ProcessAngle();
            break;
            
        case Mode.Pinching:
            ProcessDistance();
            // Explicit reset so that the first update measures change from this frame's spread.
            distancePrevious = distanceCurrent;
            distanceDelta = 0f;
            break;
        }
    }

    protected override void Update() {
        ProcessCenter();

        // Only the active mode's value changes before __update fires.
        switch(mode) {
        case Mode.Rotating:
            ProcessAngle();
            break;

        case Mode.Pinching:
            ProcessDistance();
            break;
        }

        base.Update();
    }

    protected void ProcessCenter() {
        // Reset the center
        center = Vector3.zero;
        
        // Calculate the center of the fingers
        int i;
        for (i = 0; i < fingers.Length; i++) {
            center += positionsCurrent[i];
        }
        center /= fingers.Length;
    }

    /// <summary>
    /// Gives the angle of finger 0 around the centroid in degrees, from -180 to 180. DeltaAngle
    /// gives the shortest signed step; for example, going from 170 to -170 gives 20, not -340.
    /// </summary>
    protected void ProcessAngle() {
        // Calculate the angle
        anglePrevious = angleCurrent;
        angleCurrent = Mathf.Atan2(positionsCurrent[0].y - center.y,
                                   positionsCurrent[0].x - center.x) / Mathf.PI * 180f;
        
        // We have angles. let's now calculate the delta change
        angleDelta = Mathf.DeltaAngle(anglePrevious, angleCurrent);
    }

    /// <summary>
    /// Mean distance of the fingers from the centroid, divided by dpi; if positions are in pixels,
    /// this is in inches. For example, two fingers 320 pixels apart at 160 dpi are each 160 from
    /// the center, giving 1.0.
    /// </summary>
    protected void ProcessDistance() {
        // Reset distances
        distancePrevious = distanceCurrent;
        distanceCurrent = 0f;
        
        // Calculate current distance from center
        int i = 0;
        for (; i < fingers.Length; i++) {
            distanceCurrent += Vector3.Distance(positionsCurrent[i], center);
        }
        
        // Normalize distance
        distanceCurrent /= fingers.Length;
		distanceCurrent /= dpi;
                
        // We have distance. let's now calculate the delta change
        distanceDelta = distanceCurrent - distancePrevious;
    }
}
