/*
 * Holds the per-collider touch state that InputManager keeps: the collider and bounds it covers,
 * whether it is enabled and held, the pointer id pressing it, and three events for press, release
 * and cancel. Pressed stores the id and sets down before it notifies. Released and Canceled clear
 * that state first, so listeners already see the touch as up.
 */
using UnityEngine;

public class InputColliderTouch
{
    public delegate void InputColliderTouchCallback();
    public event InputColliderTouchCallback __pressed;
    public event InputColliderTouchCallback __released;
    public event InputColliderTouchCallback __canceled;

    private const float BOUNDS_2D_DEPTH = 10000;

    /// <summary>
    /// -1 means no pointer is pressing this touch; Reset restores this value.
    /// </summary>
    public int id = -1;
    public bool active;
    public bool down;
    public Collider collider;
    public Collider2D collider2D;
    public Bounds bounds;

    public InputColliderTouch(Collider pCollider)
    {
        collider = pCollider;
        bounds = collider.bounds;
        active = true;
        down = false;
    }

    public InputColliderTouch(Collider2D pCollider2D)
    {
        collider2D = pCollider2D;
        bounds = collider2D.bounds;
        bounds.Expand(BOUNDS_2D_DEPTH); // Expand Bounds depth for 2D...
        active = true;
        down = false;
    }

    public void Pressed(int pID)
    {
        id = pID;
        down = true;
        if(__pressed != null)
        {
            __pressed();
        }
    }

    public void Released()
    {
        Reset();
        if(__released != null)
        {
            __released();
        }
    }

    public void Canceled()
    {
        Reset();
        if(__canceled != null)
        {
            __canceled();
        }
    }

    public void Clear()
    {
        Reset();
        __pressed = null;
        __released = null;
        __canceled = null;
    }

    /// <summary>
    /// Dispose also drops every subscriber through Clear, so after it the object holds neither
    /// colliders nor listeners.
    /// </summary>
    public void Dispose()
    {
        collider = null;
        collider2D = null;
        Clear();
    }

    public void Reset()
    {
        down = false;
        id = -1;
    }
}
