using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The colliders registered for one camera. InputManager keeps the stacks sorted with Compare,
/// front camera first, and the first stack with a hit takes the tap.
/// </summary>
public class InputColliderTouchStack
{
    public Camera camera;
    public List<InputColliderTouch> colliders = new List<InputColliderTouch>();
    /// <summary>
    /// Follows colliders.Count; InputManager loops up to it.
    /// </summary>
    public int count = 0;
    public bool active = true;
    public InputManager.InputScope scope = InputManager.InputScope.Scene;

    public InputColliderTouchStack(Camera pCamera)
    {
        camera = pCamera;
    }

    /// <summary>
    /// Higher camera depth (drawn later, so in front) sorts first.
    /// </summary>
    public static int Compare(InputColliderTouchStack pA, InputColliderTouchStack pB)
    {
        return pB.camera.depth.CompareTo(pA.camera.depth);
    }

    /// <summary>
    /// The 3D collider is used when given, else the 2D one. Null callbacks are skipped.
    /// </summary>
    public InputColliderTouch Add(Collider pCollider, Collider2D pCollider2D, InputColliderTouch.InputColliderTouchCallback pPressed, InputColliderTouch.InputColliderTouchCallback pReleased, InputColliderTouch.InputColliderTouchCallback pCanceled)
    {
        InputColliderTouch lTouch = (pCollider != null) ? new InputColliderTouch(pCollider) : new InputColliderTouch(pCollider2D);

        if (pPressed != null)
        {
            lTouch.__pressed += pPressed;
        }
        if (pReleased != null)
        {
            lTouch.__released += pReleased;
        }
        if (pCanceled != null)
        {
            lTouch.__canceled += pCanceled;
        }

        colliders.Add(lTouch);
        count = colliders.Count;

        return lTouch;
    }

    public void Remove(InputColliderTouch pTouch)
    {
        colliders.Remove(pTouch);
        count = colliders.Count;
    }

    /// <summary>
    /// Disposes and drops every collider; the owners' later Collider_Remove calls find nothing.
    /// </summary>
    public void Flush()
    {
        int i;
        for (i = 0; i < colliders.Count; i++)
        {
            colliders[i].Dispose();
        }

        colliders.Clear();
        count = 0;
    }

    public void Dispose()
    {
        Flush();
        camera = null;
    }
}
