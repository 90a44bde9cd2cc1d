/*
 * Wraps an InputColliderTouch for this GameObject as a button. Init picks a camera and registers
 * the collider with InputManager once. The three registered handlers re-raise press, release and
 * cancel as C# events that carry this GameObject, and OnDestroy removes the registration. Enable
 * and Disable flip the touch's active flag instead of unregistering it.
 */
using UnityEngine;

public class InputColliderTouchButton : MonoBehaviour
{
    public Camera localCamera;
    public bool dontFindCamera = false;

    [HideInInspector]
    public InputColliderTouch touch;

    protected bool initialized = false;

    public event System.Action<GameObject> __pressed;
    public event System.Action<GameObject> __released;
    public event System.Action<GameObject> __canceled;

    protected virtual void Start()
    {
        Init();
    }

    protected virtual void OnDestroy()
    {
        Input_Clear();
    }

    public virtual void Init()
    {
        // initialized lets Init run its body once, so a manual Init before Start does not register
        // the collider a second time.
        if(!initialized)
        {
            // An assigned localCamera is kept. The search runs only when none is set and
            // dontFindCamera is false, and it falls back to Camera.current when no camera is found
            // up the hierarchy.
            if(localCamera == null && !dontFindCamera)
            {
                localCamera = UnityHelper.FindCameraUpTree(gameObject);

                localCamera = (localCamera == null) ? Camera.current : localCamera;
            }

            Input_Set();

            initialized = true;
        }
    }

    public virtual void CancelInput()
    {
        touch.down = false;
    }

    public virtual void Enable()
    {
        if(touch != null)
        {
            touch.active = true;
        }
    }

    public virtual void Disable()
    {
        if(touch != null)
        {
            touch.active = false;
        }
    }

    protected virtual void Input_Set()
    {
        Collider2D collider2D = GetComponent<Collider2D>();
        Collider collider = GetComponent<Collider>();

        // Children are searched only when this object has neither collider type. If it has both,
        // the Collider2D is used and the 3D collider is passed as null.
        if(collider2D == null && collider == null)
        {
            collider = GetComponentInChildren<Collider>();
            collider2D = GetComponentInChildren<Collider2D>();
        }

        touch = InputManager.Collider_Add
        (
            (collider2D == null) ? collider : null, // Collider
            (collider2D != null) ? collider2D : null, // Collider2D
            localCamera, // Cam
            Input_Pressed, // Press
            Input_Released, // Release,
            Input_Canceled // Cancel
        );
    }

    protected virtual void Input_Clear()
    {
        InputManager.Collider_Remove(touch);
    }

    protected virtual void Input_Pressed()
    {
        if(__pressed != null)
        {
            __pressed(gameObject);
        }
    }

    protected virtual void Input_Released()
    {
        if(__released != null)
        {
            __released(gameObject);
        }
    }

    protected virtual void Input_Canceled()
    {
        if(__canceled != null)
        {
            __canceled(gameObject);
        }
    }
}
