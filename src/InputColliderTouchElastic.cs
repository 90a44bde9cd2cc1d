/*
 * Lets a touch drag this object around inside a 2D area collider and springs it back to its
 * starting position on release. Input_Pressed stores the screen offset between the object and the
 * finger. Update then follows the finger while the touch is down and keeps the point inside the
 * area through Constrain. Release sets a start velocity toward the origin, and FixedUpdate
 * integrates a damped spring, capped by maxVelocity and bounced off the area edge, until the speed
 * is small enough to snap home.
 */
using UnityEngine;

public class InputColliderTouchElastic : MonoBehaviour
{
    public event System.Action<GameObject> __pressed;
    public event System.Action<GameObject> __released;
    public event System.Action<GameObject> __canceled;
    public event System.Action<float> __dragging;
    private const float PHYSICS_PUSHBACK = 2f;

    public float friction = 1f;
    public float multi = 1f;
    public int physicsLayer = 11;
    public Range areaDepth = new Range();
    public float maxVelocity = 100f;
    public float stopVelocityThreshold = 0.1f;
    public Vector3 startVelocityDirectionFallback = Vector3.up;

    public Range startVelocityRange;
    public Camera camera;
    public bool dontFindCamera = false;
    public Collider2D area;

    protected InputColliderTouch touch;

    protected Transform _transform;
    protected Vector3 localOrigin;
    protected Vector3 worldOrigin;
    protected bool resetting = false;
    [HideInInspector]
    public float releaseLength;
    [HideInInspector]
    public Vector3 releaseDirection;
    private Vector3 position = new Vector3();
    private Vector3 positionTo = new Vector3();
    private Vector3 velocity = new Vector3();
    private Vector3 offset = new Vector3();
    private Vector2 _temp_position2D = new Vector2();
    private Vector2 _temp_dir2D = new Vector2();

    private int physicsMask;
    private RaycastHit2D _raycast;

    protected virtual void Awake()
    {
        // Only colliders on physicsLayer are hit by the edge raycast in Constrain.
        physicsMask = 1 << physicsLayer;
        _transform = transform;

        // area must be assigned before Awake, since its z is read here when both depth ends are
        // zero.
        if(areaDepth.from == 0f && areaDepth.to == 0f) // Not set, use area z-depth
        {
            areaDepth.from = area.transform.position.z;
            areaDepth.to = area.transform.position.z;
        }
    }

    protected virtual void Start()
    {
        // Origins are captured in Start, so the object's position at that moment is where it
        // springs back to.
        localOrigin = _transform.localPosition;
        worldOrigin = _transform.position;

        if(camera == null && !dontFindCamera)
        {
            camera = UnityHelper.FindCameraUpTree(gameObject);

            camera = (camera == null) ? Camera.main : camera;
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
            // Velocity is zeroed every frame while the touch is held, so no spring motion carries
            // over into the drag.
            velocity = Vector3.zero;

            InputHelper.Tap_Position(ref positionTo);

            // offset is in screen pixels, so it is added before conversion. Depth is zeroed on
            // both sides of ScreenToWorldPoint, and the local z is forced back to the origin's z
            // so only x and y follow the finger.
            positionTo = positionTo + offset;
            positionTo.z = 0f;

            positionTo = camera.ScreenToWorldPoint(positionTo);
            positionTo.z = 0f;

            Constrain(ref positionTo);

            positionTo = _transform.parent.InverseTransformPoint(positionTo);
            positionTo.z = localOrigin.z;

            _transform.localPosition = positionTo;
        }
    }

    private void FixedUpdate()
    {
        if(resetting)
        {
            // Spring step: velocity gains the local distance to the origin scaled by multi and dt,
            // then is damped by 1 / (1 + dt * friction). For example, a 2-unit distance with multi
            // 1 at dt 0.02 adds 0.04, and friction 1 keeps about 98 percent.
            velocity += (localOrigin - _transform.localPosition) * multi * Time.deltaTime;
            velocity *= 1 / (1 + Time.deltaTime * friction);

            // Speeds above maxVelocity are scaled back to it while keeping their direction.
            if(velocity.magnitude > maxVelocity)
            {
                velocity.Normalize();
                velocity *= maxVelocity;
            }

            position = _transform.localPosition;
            position += velocity * Time.deltaTime;
            _transform.localPosition = position;

            position = _transform.position;

            // Leaving the area puts the object back inside the edge and reverses velocity at 99
            // percent, so it bounces.
            if(Constrain(ref position))
            {
                _transform.position = position;
                velocity *= -0.99f;
            }

            // Every component must be at or below stopVelocityThreshold before the object is
            // snapped to its world origin.
            if(Mathf.Abs(velocity.x) <= stopVelocityThreshold
                && Mathf.Abs(velocity.y) <= stopVelocityThreshold
                && Mathf.Abs(velocity.z) <= stopVelocityThreshold)
            {
                velocity = Vector3.zero;
                _transform.position = worldOrigin;
            }
        }
    }

    private bool Constrain(ref Vector3 pWorldPos)
    {
        bool constrained = false;

        _temp_position2D.x = pWorldPos.x;
        _temp_position2D.y = pWorldPos.y;

        // Points inside the area are left unchanged and false is returned; only a point outside
        // the area is moved.
        if(!area.OverlapPoint(_temp_position2D))
        {
            _temp_dir2D.x = worldOrigin.x - _temp_position2D.x;
            _temp_dir2D.y = worldOrigin.y - _temp_position2D.y;

            float length = _temp_dir2D.magnitude;
            _temp_dir2D.Normalize();

            // The ray is cast from outside the area back toward the origin to find the boundary,
            // and the hit is moved PHYSICS_PUSHBACK inside, against its normal.
            _raycast = Physics2D.Raycast(_temp_position2D, _temp_dir2D, length, physicsMask, areaDepth.from, areaDepth.to);
            pWorldPos.x = _raycast.point.x - _raycast.normal.x * PHYSICS_PUSHBACK;
            pWorldPos.y = _raycast.point.y - _raycast.normal.y * PHYSICS_PUSHBACK;

            constrained = true;
        }

        return constrained;
    }

    public virtual void CancelInput()
    {
        touch.down = false;
    }

    public virtual void Enable()
    {
        touch.active = true;
    }

    public virtual void Disable()
    {
        touch.active = false;
    }

    protected virtual void Release()
    {
        resetting = true;
        positionTo = localOrigin;
        releaseDirection = worldOrigin - _transform.position;
        releaseDirection.z = 0f;
        releaseLength = releaseDirection.magnitude;

        releaseDirection.Normalize();

        // A zero distance normalizes to a zero vector, so the fallback direction is used instead.
        if(releaseLength == 0f)
        {
            releaseDirection = startVelocityDirectionFallback;
        }

        // After Normalize the magnitude is 1, or the fallback's own magnitude, so the start speed
        // is that magnitude clamped by startVelocityRange. The distance itself is kept in
        // releaseLength.
        velocity = releaseDirection * startVelocityRange.Clamp(releaseDirection.magnitude);
    }

    protected virtual void Input_Set()
    {
        Collider2D collider2D = GetComponent<Collider2D>();
        Collider collider = GetComponent<Collider>();

        // Children are searched only when this object has neither collider type; when both exist,
        // the Collider2D is used.
        if(collider2D == null && collider == null)
        {
            collider = GetComponentInChildren<Collider>();
            collider2D = GetComponentInChildren<Collider2D>();
        }

        touch = InputManager.Collider_Add
        (
            (collider2D == null) ? collider : null, // Collider
            (collider2D != null) ? collider2D : null, // Collider2D
            camera, // Cam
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
        resetting = false;
        // Tap_Position is in screen pixels, so this stored offset keeps the grab point under the
        // finger while dragging. Clearing resetting stops the spring during the drag.
        offset = camera.WorldToScreenPoint(_transform.position) - InputHelper.Tap_Position();
        offset.z = 0f;

        if(__pressed != null)
        {
            __pressed(gameObject);
        }
    }

    protected virtual void Input_Released()
    {
        Release();

        if(__released != null)
        {
            __released(gameObject);
        }
    }

    protected virtual void Input_Canceled()
    {
        Release();
        if(__canceled != null)
        {
            __canceled(gameObject);
        }
    }
}
