/*
 * Static hub that polls keyboard keys, touch or cursor presses on colliders, and gestures once per
 * frame, and dispatches them to registered callbacks. Process runs keys first, then colliders,
 * then gestures, and finally raises __process; gestures are skipped in any frame where a collider
 * took the press, release or cancel. Colliders are grouped into stacks, one per camera, kept
 * sorted so that hit tests try the stacks in that order. Public entry points call Init lazily, and
 * Flush removes keys and stacks by scope.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CymeLio.Input;

public class InputManager {
    public enum InputScope {
        Global,
        Scene
    }

    #region FIELDS
    // Keys
    static List<InputKey> keys = new List<InputKey>();
    /// <summary>
    /// Cached copy of keys.Count, used as the Keys_Update loop bound; every method that changes
    /// keys refreshes it.
    /// </summary>
    static int keysCount = 0;

    // Colliders
    static List<InputColliderTouchStack> colliders = new List<InputColliderTouchStack>();
    /// <summary>
    /// Cached copy of colliders.Count, used by the hit-test and update loops; refreshed after adds
    /// and removals.
    /// </summary>
    static int collidersCount = 0;

    // Guestures
    static List<InputGuesture> guestures = new List<InputGuesture>();
    static int guesturesCount = 0;
    
    /// <summary>
    /// Set when a collider was pressed, released or canceled in the current frame; while it is set,
    /// Guestures_Update does not run gestures.
    /// </summary>
    public static bool colliderWasHit = false;
    /// <summary>
    /// Whether any finger or cursor was down at the end of the last Collider_Update; used to detect
    /// the frame in which all of them lift.
    /// </summary>
    public static bool colliderIsDown = false;
    
    // Id Mapping
    static int[] touchMap;
    /// <summary>
    /// Grows when more touches arrive at once, unless cursors are in use. Cursors_Set replaces it
    /// with the cursor count.
    /// </summary>
    public static int fingersSupported = 5;

    // Cursors
    public static InputCursorManager cursors;
    /// <summary>
    /// When true, collider input reads InputCursorManager cursors instead of InputHelper touches,
    /// and fingersSupported no longer grows.
    /// </summary>
    static bool useCursors = false;
    
    // General
    static Vector3 _collider_screen_position = Vector3.zero;
    static bool initialized = false;
    /// <summary>
    /// Time.frameCount of the last Process call. It lets keys and the collider hit flag be handled
    /// only once when Process runs more than once in a frame.
    /// </summary>
    static int frame = 0;
    #endregion

    /// <summary>
    /// Cleared by every Flush, whatever its scope.
    /// </summary>
    public static event System.Action __process;

    public static void Init() {
        if (!initialized) {
            // Runs only once, so touchMap is sized by fingersSupported at that moment; Cursors_Set
            // and Collider_Update resize it later.
            Collider_Init();
            
            initialized = true;
        }
    }

    public static void Process() {
        if (initialized) {
            Keys_Update();
            Collider_Update();
            Guestures_Update();

            if (__process != null) {
                __process();
            }

            // Recorded last, so on the first call in a frame, Keys_Update and Collider_Update
            // still compare against the previous frame's number.
            frame = Time.frameCount;
        }
    }

    public static void Flush(InputScope pScope) {
        Init();

        Keys_Flush(pScope);
        
        Collider_Flush(pScope);

        // All __process subscribers are dropped, not only those of the given scope.
        __process = null;
    }
    
    #region KEYBOARD
    #region PUBLIC METHODS
    /// <summary>
    /// Keeps one InputKey per KeyCode. A second call for the same key adds its handlers to the
    /// existing entry, and a handler added twice runs twice.
    /// </summary>
    public static InputKey Keys_Add(KeyCode pKey, InputKey.InputKeyCallback pPressed, InputKey.InputKeyCallback pReleased) {
        Init();
        
        // Find Key
        InputKey lKey = Keys_Find(pKey);
        if (lKey == null) {
            // Create new key property
            lKey = new InputKey(pKey);
            
            // Add key property into list
            keys.Add(lKey);
        }
        
        // Combine the collider callbacks
        if (pPressed != null) {
            lKey.__pressed += pPressed;
        }
        if (pReleased != null) {
            lKey.__released += pReleased;
        }
        
        keysCount = keys.Count;

        // Return the input key property
        return lKey;
    }

    /// <summary>
    /// Unsubscribes only the given handlers; the InputKey stays in the list even if it has no
    /// handlers left.
    /// </summary>
    public static void Keys_Remove(KeyCode pKey, InputKey.InputKeyCallback pPressed, InputKey.InputKeyCallback pReleased) {
        Init();

        // Find Key
        InputKey lKey = Keys_Find(pKey);
        if (lKey != null) {
            // Remove the callbacks
            if (pPressed != null) {
                lKey.__pressed -= pPressed;
            }
            if (pReleased != null) {
                lKey.__released -= pReleased;
            }
        }

        keysCount = keys.Count;
    }
    
    /// <summary>
    /// Removes the whole entry and drops all of its handlers.
    /// </summary>
    public static void Keys_Remove(KeyCode pKey) {
        Init();
        
        // Find Key
        InputKey lKey = Keys_Find(pKey);
        if (lKey != null) {
            // Remove it from the list
            keys.Remove(lKey);
            
            // Dispose it
            lKey.Dispose();
            lKey = null;
        }
        
        keysCount = keys.Count;
    }

    /// <summary>
    /// Removes by reference; a key that is not in the list is still disposed and loses its
    /// handlers.
    /// </summary>
    public static void Keys_Remove(InputKey pKey) {
        Init();
        
        if (pKey != null) {
            // Remove it from the list
            keys.Remove(pKey);
            
            // Dispose it
            pKey.Dispose();
            // This clears only the local parameter; the caller's reference remains.
            pKey = null;
        }
        
        keysCount = keys.Count;
    }
    #endregion

    #region INTERNAL METHODS
    /// <summary>
    /// Linear search that returns the first entry for the key, or null.
    /// </summary>
    static InputKey Keys_Find(KeyCode pKey) {
        int i;
        InputKey lKey = null;
        for (i = 0; i < keys.Count; i++) {
            if (keys[i].key == pKey) {
                lKey = keys[i];
                break;
            }
        }

        return lKey;
    }

    static void Keys_Update() {
        // Skips a second poll in the same frame, so handlers fire at most once per key event.
        if (frame == Time.frameCount) {
            return;
        }
        
        int i;
        for (i = 0; i < keysCount; i++) {
            // Pressed is raised before Released when both are reported in the same frame.
            if (UnityEngine.Input.GetKeyDown(keys[i].key)) {
                keys[i].Pressed();
            }
            
            if (UnityEngine.Input.GetKeyUp(keys[i].key)) {
                keys[i].Released();
            }
        }
    }
    
    static void Keys_Flush(InputScope pScope) {
        Init();
        
        int i;
        for (i = 0; i < keys.Count; i++) {
            if (keys[i].scope == pScope || pScope == InputScope.Global) {
                Keys_Remove(keys[i]);
                // Steps back because Keys_Remove shifted the next key into this index.
                i--;
            }
        }
    }
    #endregion
    #endregion
    
    #region COLLIDERS
    #region PUBLIC METHODS
    public static void Collider_Init() {
        // -1 marks a finger id with no current touch; Collider_IndexFromID returns that value.
        touchMap = new int[fingersSupported];

        int i;
        for (i = 0; i < fingersSupported; i++) {
            touchMap[i] = -1;
        }
    }
    
    /// <summary>
    /// Finds or creates the stack for a camera and re-sorts all stacks on every call, even when the
    /// stack already existed.
    /// </summary>
    public static InputColliderTouchStack Collider_SetStack(Camera pCamera) {
        Init();

        // Find Collider
        InputColliderTouchStack lStack = Collider_FindStack(pCamera);
        if (lStack == null) {
            // Create new group
            lStack = new InputColliderTouchStack(pCamera);
            
            // Add group into list
            colliders.Add(lStack);
        }

        // Sort the colliders by order
        colliders.Sort(InputColliderTouchStack.Compare);
        collidersCount = colliders.Count;

        return lStack;
    }
    
    /// <summary>
    /// Overload that takes only a release callback.
    /// </summary>
    public static InputColliderTouch Collider_Add(Collider pCollider, Collider2D pCollider2D, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pReleased) {
        return Collider_Add(pCollider, pCollider2D, pCamera, null, pReleased, null);
    }
    
    public static InputColliderTouch Collider_Add(Collider pCollider, Collider2D pCollider2D, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pPressed, InputColliderTouch.InputColliderTouchCallback pReleased) {
        return Collider_Add(pCollider, pCollider2D, pCamera, pPressed, pReleased, null);
    }
    
    /// <summary>
    /// Adds the collider to its camera's stack, creating and sorting in a new stack when none
    /// exists for that camera.
    /// </summary>
    public static InputColliderTouch Collider_Add(Collider pCollider, Collider2D pCollider2D, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pPressed, InputColliderTouch.InputColliderTouchCallback pReleased, InputColliderTouch.InputColliderTouchCallback pCanceled) {
        Init();
        
        // Find Collider
        InputColliderTouchStack lStack = Collider_FindStack(pCamera);
        if (lStack == null) {
            // Create new group
            lStack = new InputColliderTouchStack(pCamera);
            
            // Add group into list
            colliders.Add(lStack);

            // Sort the colliders by order
            colliders.Sort(InputColliderTouchStack.Compare);
        }

        collidersCount = colliders.Count;

        return lStack.Add(pCollider, pCollider2D, pPressed, pReleased, pCanceled);
    }

    /// <summary>
    /// Linear search by camera over the cached count; returns null when no stack uses the camera.
    /// </summary>
    public static InputColliderTouchStack Collider_FindStack(Camera pCamera) {
        int i;
        InputColliderTouchStack lStack = null;
        for (i = 0; i < collidersCount; i++) {
            if (colliders[i].camera == pCamera) {
                lStack = colliders[i];
                break;
            }
        }
        
        return lStack;
    }

    /// <summary>
    /// Maps a finger id to its index for UnityEngine.Input.GetTouch, or to -1 when that finger is
    /// not touching; an id at or above fingersSupported is outside the array.
    /// </summary>
    public static int Collider_IndexFromID(int pID) {
        return touchMap[pID];
    }
    #endregion
    
    #region INTERNAL METHODS
    // Input Processing methods
    static bool Collider_Tap_Pressed(int pIndex) {
        // pIndex is a cursor index in cursor mode and a finger index otherwise.
        if (useCursors) {
            return cursors.cursors[pIndex].pressed;
        }
        else {
            return InputHelper.Tap_Pressed(pIndex);
        }
    }
    
    static bool Collider_Tap_Released(int pIndex) {
        if (useCursors) {
            return cursors.cursors[pIndex].released;
        }
        else {
            return InputHelper.Tap_Released(pIndex);
        }
    }
    
    static bool Collider_Tap_Down(int pIndex) {
        if (useCursors) {
            return cursors.cursors[pIndex].down;
        }
        else {
            return InputHelper.Tap_Down(pIndex);
        }
    }
    
    static void Collider_Tap_Position(ref Vector3 pPosition, int pIndex) {
        if (useCursors) {
            pPosition = cursors.cursors[pIndex].positionScreen;
        }
        else {
            InputHelper.Tap_Position(ref pPosition, pIndex);
        }
    }
    
    // Process
    static void Collider_Update() {
        int i, j, k;
        InputColliderTouch lCollider = null;
        bool lIsDown = false;
        
        // Reset variables
        if (frame != Time.frameCount) {
            // Reset only on the first call in a frame, so a second Process in the same frame keeps
            // a hit from the first.
            colliderWasHit = false;
        }
        
        // Expand fingers supported if more touchs are detected at once
        if (!useCursors && UnityEngine.Input.touchCount > fingersSupported) {
            // Only grows; the new array is filled with -1 just below.
            fingersSupported = Mathf.Max(fingersSupported, UnityEngine.Input.touchCount);
            // Renew the touch mapping
            touchMap = new int[fingersSupported];
        }
        
        // ID Mapping
        // Reset the id mappings
        i = 0;
        for(; i < fingersSupported; i++) {
            // Every slot is cleared each frame, so a lifted finger no longer maps to a stale touch
            // index.
            touchMap[i] = -1;
        }
        
        // Map out the indexes
        i = 0;
        for(; i < UnityEngine.Input.touchCount; i++) {
            // Finger ids at or above fingersSupported are not mapped. For example, touches with
            // fingerIds 3 and 0 at touch indexes 0 and 1 give touchMap [1, -1, -1, 0, -1] with
            // five slots.
            if(UnityEngine.Input.GetTouch(i).fingerId < fingersSupported) {
                touchMap[UnityEngine.Input.GetTouch(i).fingerId] = i;
            }
        }
        
        // Process touches
        for(k = 0; k < fingersSupported; k++) {
            // Input Action - Press
            if(Collider_Tap_Pressed(k)) {
                Collider_Tap_Position(ref _collider_screen_position, k);
                // Only the nearest collider under the point, taken from the first stack that has
                // one, can take the press.
                lCollider = Collider_GetClosest(ref _collider_screen_position);
                
                // A collider already held ignores new presses.
                if (lCollider != null && !lCollider.down) {
                    // Pressed receives the finger index, which the release pass compares with the
                    // collider's id.
                    lCollider.Pressed(k);
                    
                    // Mark that a collider was the main, top one hit
                    colliderWasHit = true;
                }
            }
        }
        
        // Process combined release
        for(k = 0; k < fingersSupported; k++) {
            // Input Action - Release
            if(Collider_Tap_Released(k)) {
                Collider_Tap_Position(ref _collider_screen_position, k);
                lCollider = Collider_GetClosest(ref _collider_screen_position);
                
                // Release the top one
                if (lCollider != null && lCollider.down && lCollider.id == k) {
                    // A collider is released only by the same finger that pressed it, and only if
                    // it is still under that finger.
                    lCollider.Released();
                    
                    // Mark that a collider was the main, top one hit
                    colliderWasHit = true;
                }
                
                // Cancel all the others that were not the same
                i = 0;
                // Any collider still down with this finger id is canceled. A finger that slid
                // off its object therefore yields Canceled, not Released.
                for (; i < collidersCount; i++) {
                    j = 0;
                    for (; j < colliders[i].colliders.Count; j++) {
                        if (colliders[i].colliders[j].down && colliders[i].colliders[j].id == k) {
                            colliders[i].colliders[j].Canceled();
                            
                            // Mark that a collider was the main, top one hit
                            colliderWasHit = true;
                        }
                    }
                }
            }
            
            // Record if there's a complete release in the cycle
            lIsDown = lIsDown || Collider_Tap_Down(k);
        }
        
        // Iterate the colliders
        if (colliderIsDown && !lIsDown) {
            // Runs only in the frame where the last finger or cursor lifts. Any collider still
            // marked down is canceled, so none stays pressed with nothing touching.
            i = 0;
            for (; i < collidersCount; i++) {
                j = 0;
                for (; j < colliders[i].colliders.Count; j++) {
                    if (colliders[i].colliders[j].down) {
                        colliders[i].colliders[j].Canceled();
                        
                        // Mark that a collider was the main, top one hit
                        colliderWasHit = true;
                    }
                }
            }
        }
        
        // Record if any tap is down
        colliderIsDown = lIsDown;
    }
    
    /// <summary>
    /// Hit test across the stacks in sorted order. Within a stack it keeps the closest active
    /// collider. 2D colliders on an orthographic camera are ranked by their z distance past the
    /// near plane, and 3D colliders by ray hit distance, with the raycast limited to the best
    /// distance so far. The first stack with any hit wins, even if a later stack has a closer
    /// collider.
    /// </summary>
    public static InputColliderTouch Collider_GetClosest(ref Vector3 pScreenPosition, int pFinderIndex = -1) {
        int i, j;
        InputColliderTouch lCollider = null;
        float lDistanceClosest = float.MaxValue;
        float lDistanceCur = float.MaxValue;
        Ray lRay = new Ray();
        Camera lCamera = null;
        RaycastHit lHit = new RaycastHit();
        Vector2 lWorldPosition2D = new Vector2();
        Vector3 lWorldPosition = new Vector3();
        Vector3 lCameraPosition;
        bool lCameraOrthographic = false;
        
        for (j = 0; j < collidersCount; j++) {
            if (!colliders[j].active) {
                continue;
            }

            // If camera is missing, remove the list
            if (colliders[j].camera == null) {
                // Unity reports a destroyed camera as null. The stack is disposed and removed, and
                // the index is stepped back so the next stack is not skipped.
                colliders[j].Dispose();
                colliders.RemoveAt(j);
                j--;
                collidersCount = colliders.Count;
                continue;
            }
            
            // Globals
            lCamera = colliders[j].camera;
            lCameraPosition = lCamera.transform.position;
            lCameraOrthographic = lCamera.orthographic;
            lRay = lCamera.ScreenPointToRay(pScreenPosition);
            lWorldPosition = lCamera.ScreenToWorldPoint(pScreenPosition);
            
            // Iterate through the colliders
            for (i = 0; i < colliders[j].count; i++) {
                // Make sure the colliders are active
                if (!colliders[j].colliders[i].active) {
                    continue;
                }
                
                // If using orthogonal cameras, use 2D colliders instead
                if (lCameraOrthographic && colliders[j].colliders[i].collider2D != null) {
                    // Create a 2D world point
                    lWorldPosition2D.x = lWorldPosition.x;
                    lWorldPosition2D.y = lWorldPosition.y;

                    // Depth along world z from the near plane, used as the 2D collider's distance
                    // so it can be compared with 3D hit distances.
                    lDistanceCur = colliders[j].colliders[i].collider2D.transform.position.z - lCameraPosition.z - lCamera.nearClipPlane;

                    // Check if it's the closest
                    if (lDistanceClosest > lDistanceCur && colliders[j].colliders[i].collider2D.OverlapPoint(lWorldPosition2D)) {
                        lDistanceClosest = lDistanceCur;
                        lCollider = colliders[j].colliders[i];
                    }
                }

                // Otherwhise use normal colliders
                if (colliders[j].colliders[i].collider != null && colliders[j].colliders[i].collider.Raycast(lRay, out lHit, lDistanceClosest)) {
                    // A 3D hit closer than any 2D match so far replaces that match.
                    lDistanceClosest = lHit.distance;
                    lCollider = colliders[j].colliders[i];
                }
            }
            
            if (lCollider != null) {
                // Stops at the first stack with a hit, so stack order outranks distance.
                break;
            }
        }
        
        return lCollider;
    }
    
    /// <summary>
    /// Flushes and removes the stacks of the given scope, or every stack when the scope is Global.
    /// </summary>
    static void Collider_Flush(InputScope pScope) {
        Init();
        
        int i;
        for (i = 0; i < colliders.Count; i++) {
            if (pScope == InputScope.Global || colliders[i].scope == pScope) {
                colliders[i].Flush();
                colliders[i] = null;
                colliders.RemoveAt(i);
                // Steps back after RemoveAt so that the stack shifted into this index is checked.
                i--;
            }
        }
        collidersCount = colliders.Count;
    }

    /// <summary>
    /// Removes the collider from every stack and drops any stack left empty, including stacks that
    /// were already empty.
    /// </summary>
    public static void Collider_Remove(InputColliderTouch pCollider) {
        Init();
        
        int i;
        for (i = 0; i < colliders.Count; i++) {
            colliders[i].Remove(pCollider);

            if (colliders[i].colliders.Count == 0) {
                colliders[i].Dispose();
                colliders.RemoveAt(i);
                i--;
            }
        }
        collidersCount = colliders.Count;
    }

    /// <summary>
    /// Checks every stack's list, not just the stacks within the cached count.
    /// </summary>
    public static bool Collider_Contains(InputColliderTouch pCollider) {
        int i;
        bool lContains = false;
        for (i = 0; i < colliders.Count; i++) {
            if (colliders[i].colliders.Contains(pCollider)) {
                lContains = true;
                break;
            }
        }
        
        return lContains;
    }
    
    /// <summary>
    /// Tests a single collider with no distance ranking. When both colliders are given, the 3D
    /// raycast result replaces the 2D overlap result.
    /// </summary>
    public static bool Collider_In(Camera pCamera, Vector3 pScreenPosition, Collider pCollider, Collider2D pCollider2D) {
        bool lIn = false;
        RaycastHit lHit = new RaycastHit();
        Vector2 lWorldPosition2D = new Vector2();
        
        Ray lRay = pCamera.ScreenPointToRay(pScreenPosition);
        Vector3 lWorldPosition = pCamera.ScreenToWorldPoint(pScreenPosition);
        
        if (pCamera.orthographic && pCollider2D != null) {
            // Create a 2D world point
            lWorldPosition2D.x = lWorldPosition.x;
            lWorldPosition2D.y = lWorldPosition.y;
            lIn = pCollider2D.OverlapPoint(lWorldPosition2D);
        }
        
        // Otherwhise use normal colliders
        if (pCollider != null) {
            lIn = pCollider.Raycast(lRay, out lHit, float.MaxValue);
        }
        
        return lIn;
    }
    #endregion
    #endregion

    #region CURSORS
    #region PUBLIC METHODS
    /// <summary>
    /// Switches collider input to cursors: there is then one finger slot per cursor, touchMap is
    /// rebuilt, and growth from the touch count is turned off.
    /// </summary>
    public static void Cursors_Set(InputCursorManager pManager) {
        cursors = pManager;
        fingersSupported = cursors.cursors.Length;
        Collider_Init();

        useCursors = true;
    }
    #endregion
    #endregion
    
    #region GUESTURES
    #region PUBLIC METHODS
    /// <summary>
    /// No duplicate check is made, so a gesture added twice appears twice in the list.
    /// </summary>
    public static void Guestures_Add(InputGuesture pGuesture) {
        Init();
        
        guestures.Add(pGuesture);
        guesturesCount = guestures.Count;
    }

    public static void Guestures_Remove(InputGuesture pGuesture) {
        Init();
        
        guestures.Remove(pGuesture);
        // List.Remove drops only the first occurrence.
        guesturesCount = guestures.Count;
    }
    #endregion

    #region INTERNAL METHODS
    static void Guestures_Update() {
        int i;
        bool lIsProcessing = false;

        // Gestures do not run at all in a frame where a collider handled input.
        if (!colliderWasHit && guesturesCount > 0) {
            for (i = 0; i < guesturesCount; i++) {
                lIsProcessing = guestures[i].Process();
                // The first gesture still in progress ends the loop. Earlier gestures therefore
                // have priority, and later ones are not processed that frame, not even their idle
                // checks.
                if (lIsProcessing) {
                    break;
                }
            }
        }
    }
    #endregion
    #endregion
}
