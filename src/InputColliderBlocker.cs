/*
 * Registers this object's collider with InputManager when it starts and removes it when it is
 * destroyed. One empty handler is passed for press, release and cancel, so the collider is
 * registered but reacts to none of its input events. When findCamera is set, a camera is first
 * looked up the parent chain.
 */
using UnityEngine;

public class InputColliderBlocker : MonoBehaviour
{
    public Camera camera;

    public bool findCamera = true;

    protected InputColliderTouch touch;

    protected virtual void Start()
    {
        if (findCamera)
        {
            camera = UnityHelper.FindCameraUpTree(gameObject);

            // Falls back to Camera.main when no camera is found above this object.
            camera = (camera == null) ? Camera.main : camera;
        }

        Activate();
    }

    protected virtual void OnDestroy()
    {
        Deactivate();
    }

    public virtual void Activate()
    {
        // A Collider2D on this object wins: when one exists, the 3D collider argument is passed as
        // null.
        touch = InputManager.Collider_Add
        (
            (GetComponent<Collider2D>() == null) ? GetComponent<Collider>() : null, // Collider
            (GetComponent<Collider2D>() != null) ? GetComponent<Collider2D>() : null, // Collider2D
            camera, // Cam
            Input_Touch, // Press
            Input_Touch, // Release,
            Input_Touch // Cancel
        );
    }

    public virtual void Deactivate()
    {
        if (touch != null)
        {
            InputManager.Collider_Remove(touch);
            // Nulling touch turns a second Deactivate call, or OnDestroy after a manual
            // Deactivate, into a no-op.
            touch = null;
        }
    }

    private void Input_Touch()
    {

    }
}
