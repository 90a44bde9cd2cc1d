using UnityEngine;

/// <summary>
/// A horizontal slider over its collider: a touch at a point of the collider's width gives the
/// ratio 0 (left edge) to 1 (right edge), reported through __dragging on press, while dragged
/// (when it changes) and on release.
/// </summary>
public class InputColliderTouchSlider : MonoBehaviour
{
    public event System.Action<GameObject> __pressed;
    public event System.Action<float> __dragging;

    public Camera localCamera;
    public bool dontFindCamera = false;

    [HideInInspector]
    public float ratio;

    protected InputColliderTouch touch;

    private Collider _collider;
    private Collider2D _collider2D;
    private Vector3 _touchPosition = new Vector3();

    protected virtual void Start()
    {
        if(localCamera == null && !dontFindCamera)
        {
            localCamera = UnityHelper.FindCameraUpTree(gameObject);

            localCamera = (localCamera == null) ? Camera.current : localCamera;
        }

        Input_Set();
    }

    protected virtual void OnDestroy()
    {
        Input_Clear();
    }

    protected virtual void Update()
    {
        if(touch != null && touch.down)
        {
            Drag();
        }
    }

    /// <summary>
    /// Moves the slider to pRatio (clamped to 0..1) and reports it through __dragging, unless
    /// pSilent.
    /// </summary>
    public void Set(float pRatio, bool pSilent)
    {
        ratio = Mathf.Clamp01(pRatio);

        if(!pSilent && __dragging != null)
        {
            __dragging(ratio);
        }
    }

    /// <summary>
    /// Reads the ratio under the tap; the tap is taken to the collider's depth before it becomes a
    /// world point, so perspective cameras work as well as orthographic ones.
    /// </summary>
    private void Drag(bool pForce = false)
    {
        Bounds _bounds = (_collider2D != null) ? _collider2D.bounds : _collider.bounds;

        InputHelper.Tap_Position(ref _touchPosition);

        _touchPosition.z = localCamera.WorldToScreenPoint(_bounds.center).z;
        _touchPosition = localCamera.ScreenToWorldPoint(_touchPosition);

        float _ratio = Mathf.Clamp01((_touchPosition.x - _bounds.min.x) / _bounds.size.x);

        if(pForce || _ratio != ratio)
        {
            Set(_ratio, false);
        }
    }

    protected virtual void Input_Set()
    {
        _collider2D = GetComponent<Collider2D>();
        _collider = GetComponent<Collider>();

        // Children are searched only when this object has neither kind of collider.
        if(_collider2D == null && _collider == null)
        {
            _collider = GetComponentInChildren<Collider>();
            _collider2D = GetComponentInChildren<Collider2D>();
        }

        touch = InputManager.Collider_Add
        (
            (_collider2D == null) ? _collider : null, // Collider
            _collider2D, // Collider2D
            localCamera, // Cam
            Input_Pressed, // Press
            Input_Released, // Release
            null // Cancel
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

        Drag(true);
    }

    protected virtual void Input_Released()
    {
        Drag();
    }
}
