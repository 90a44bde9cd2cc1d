using UnityEngine;

/// <summary>
/// Tap state per finger id, read from the current touches. The finger id is a Touch.fingerId, not
/// a touch index. With no touches at all, finger 0 is the mouse (left button), so the same calls
/// work in the editor. Positions are screen pixels with z = 0.
/// </summary>
public static class InputHelper
{
    /// <summary>
    /// Finds the current touch with this finger id. False when no touch has it.
    /// </summary>
    static bool Touch_Find(int pFinger, out Touch pTouch)
    {
        int i;
        for (i = 0; i < Input.touchCount; i++)
        {
            pTouch = Input.GetTouch(i);
            if (pTouch.fingerId == pFinger)
            {
                return true;
            }
        }

        pTouch = new Touch();
        return false;
    }

    /// <summary>
    /// The mouse stands in for finger 0 only while no finger touches the screen.
    /// </summary>
    static bool Mouse_Used(int pFinger)
    {
        return Input.touchCount == 0 && pFinger == 0;
    }

    /// <summary>
    /// True on the frame the finger goes down.
    /// </summary>
    public static bool Tap_Pressed(int pFinger)
    {
        Touch lTouch;
        if (Touch_Find(pFinger, out lTouch))
        {
            return lTouch.phase == TouchPhase.Began;
        }

        return Mouse_Used(pFinger) && Input.GetMouseButtonDown(0);
    }

    public static bool Tap_Pressed()
    {
        return Tap_Pressed(0);
    }

    /// <summary>
    /// True on the frame the finger comes up; a canceled touch counts as released.
    /// </summary>
    public static bool Tap_Released(int pFinger)
    {
        Touch lTouch;
        if (Touch_Find(pFinger, out lTouch))
        {
            return lTouch.phase == TouchPhase.Ended || lTouch.phase == TouchPhase.Canceled;
        }

        return Mouse_Used(pFinger) && Input.GetMouseButtonUp(0);
    }

    public static bool Tap_Released()
    {
        return Tap_Released(0);
    }

    /// <summary>
    /// True while the finger is on the screen, from its press frame on; false on its release frame.
    /// </summary>
    public static bool Tap_Down(int pFinger)
    {
        Touch lTouch;
        if (Touch_Find(pFinger, out lTouch))
        {
            return lTouch.phase != TouchPhase.Ended && lTouch.phase != TouchPhase.Canceled;
        }

        return Mouse_Used(pFinger) && Input.GetMouseButton(0);
    }

    /// <summary>
    /// Writes the finger's screen position. Left unchanged when the finger is neither a touch nor
    /// the mouse.
    /// </summary>
    public static void Tap_Position(ref Vector3 pPosition, int pFinger)
    {
        Touch lTouch;
        if (Touch_Find(pFinger, out lTouch))
        {
            pPosition = new Vector3(lTouch.position.x, lTouch.position.y, 0f);
        }
        else if (Mouse_Used(pFinger))
        {
            pPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
        }
    }

    public static void Tap_Position(ref Vector3 pPosition)
    {
        Tap_Position(ref pPosition, 0);
    }

    public static Vector3 Tap_Position()
    {
        Vector3 lPosition = Vector3.zero;
        Tap_Position(ref lPosition, 0);

        return lPosition;
    }
}
