/*
 * Drags a target transform by touch within optional per-axis ranges, and after release lets it
 * slide with decaying velocity and spring back into range; it can also move the target by eased
 * animation. Input arrives through an InputColliderTouch registered for this object's collider.
 * Input_Pressed records the finger-to-target offset, Update follows the finger while the touch is
 * down, and ProcessRelease starts the per-frame reset that ends with __stop. With cascadeToButtons
 * set, the press is also forwarded to the closest touch, which is released for a short, quick tap
 * and canceled otherwise.
 */
using UnityEngine;

public class InputColliderTouchDragger : MonoBehaviour
{
    public event System.Action<InputColliderTouchDragger,bool> __release;
    public event System.Action<InputColliderTouchDragger> __stop;
    public event System.Action<InputColliderTouchDragger> __moving;

    /// <summary>
    /// Update handles dragging and resetting only in Ready and easing only in Animating; the first
    /// Init call leaves NotInitialized.
    /// </summary>
    private enum State
    {
        NotInitialized,
        Ready,
        Animating,
        Scrolling
    }

    /// <summary>
    /// World-space distance the finger may move from its start on any one axis before a forwarded
    /// button press is canceled.
    /// </summary>
    private const float MOVE_THRESHOLD = 30.0f;
    /// <summary>
    /// Seconds a press may be held before the forwarded button press is canceled.
    /// </summary>
    private const float TIME_THRESHOLD = 1.5f;

    private const float VELOCITY_THRESHOLD = 0.3f;
    private const float ELASTICITY_THRESHOLD = 0.05f;

    public Camera camera;
    public bool findCamera = false;
    public GameObject target;

    public bool active = true;

    public float friction = 5f;
    public float elasticity = 20f;

    public float velocityThreshold = VELOCITY_THRESHOLD;
    public float elasticityThreshold = ELASTICITY_THRESHOLD;

    [Header("Button Input")]
    [Tooltip("Allow input from dragger to get to touch input below the dragger.")]
    public bool cascadeToButtons = true;

    public float moveThreshold = MOVE_THRESHOLD;
    public float timeThreshold = TIME_THRESHOLD;

    [Header("Movement")]
    public Range rangeX;
    public Range rangeY;

    public bool clampX;
    public bool clampY;

    public bool slideX;
    public bool slideY;

    public bool elasticX;
    public bool elasticY;

    public bool wrapX;
    public bool wrapY;

    public float ratioX { get { return rangeX.RatioFree(_transform.localPosition.x); } }
    public float ratioY { get { return rangeY.RatioFree(_transform.localPosition.y); } }

    private State state;
    private InputColliderTouch touch;
    /// <summary>
    /// The touch beneath the dragger that received the current press. It is null when none was
    /// found, and it is set back to null once that touch is released or canceled.
    /// </summary>
    private InputColliderTouch touchCascade;
    private float touchTime = 0f;
    private Vector3 _touchPosition = new Vector3();
    private Vector3 _touchPositionStart = new Vector3();
    private Vector3 _positionStart;
    private Vector3 _position;
    private Vector3 _positionPrevious;
    /// <summary>
    /// World-space vector from the target to the finger, kept so the grab point stays under the
    /// finger.
    /// </summary>
    private Vector3 _offset;
    /// <summary>
    /// _origin is the world position of the starting local position and is refreshed on each press;
    /// Clamp and Wrap measure their ranges from it. _originLocal is captured once, in Init.
    /// </summary>
    private Vector3 _origin;
    private Vector3 _originLocal;
    private Transform _transform;

    /// <summary>
    /// True from release until both axes finish sliding and returning into range.
    /// </summary>
    private bool resetting = false;
    /// <summary>
    /// False until the first drag frame after a press, so the first velocity sample is not averaged
    /// with a stale value.
    /// </summary>
    private bool velocityInit;
    private Vector3 velocity;

    private float animationTime;
    private float animationTimeTotal;
    private Vector3 animationFrom = new Vector3();
    private Vector3 animationTo = new Vector3();
    private TweenHelper.EaseMethod animationEase;
    private System.Action<InputColliderTouchDragger> __animationCompleted;
    private bool animationInterruptable;

    private Vector2 autoScrollSpeed = new Vector2();

    protected void Awake()
    {
        // target must be assigned before Awake, because the dragger moves target's transform
        // rather than its own.
        _transform = target.transform;
    }

    protected void Start()
    {
        Init();
        Input_Set();
    }

    protected void OnDestroy()
    {
        Input_Clear();
    }

    protected void Update()
    {
        if(active)
        {
            if(state == State.Ready)
            {
                // While the touch is held, the target follows the finger. The screen position
                // becomes a world point, the stored offset is removed, and the result is clamped
                // and wrapped before it is applied.
                if(touch.down)
                {
                    _positionPrevious = _position;

                    touchTime += Time.deltaTime;

                    InputHelper.Tap_Position(ref _touchPosition);

                    _touchPosition = camera.ScreenToWorldPoint(_touchPosition);

                    _position = _touchPosition - _offset;

                    Clamp(ref _position);
                    Wrap(ref _position);
                    // Modifies offset if position goes too far in a direction - Should be able to be centered under touch
                    _offset = _touchPosition - _position;

                    _transform.position = _position;

                    // After the first frame, velocity is the mean of its previous value and this
                    // frame's displacement per second. For example, a previous 4 and a new 10
                    // units per second give 7. This smooths the speed that the slide uses after
                    // release.
                    velocity = (velocityInit) ? (velocity + (_position - _positionPrevious) / Time.deltaTime) * 0.5f : (_position - _positionPrevious) / Time.deltaTime;
                    velocityInit = true;

                    if(__moving != null)
                    {
                        __moving(this);
                    }

                    // Moving moveThreshold along any one axis, or holding past timeThreshold,
                    // turns the forwarded press into a cancel, so a drag never counts as a button
                    // tap.
                    if(cascadeToButtons)
                    {
                        if(touchCascade != null)
                        {
                            if(
                                Mathf.Abs(_touchPosition.x - _touchPositionStart.x) >= moveThreshold
                                || Mathf.Abs(_touchPosition.y - _touchPositionStart.y) >= moveThreshold
                                || Mathf.Abs(_touchPosition.z - _touchPositionStart.z) >= moveThreshold
                                || touchTime >= timeThreshold)
                            {
                                touchCascade.Canceled();
                                touchCascade = null;
                            }
                        }
                    }
                }

                // This branch runs whether or not the touch is down, and a press clears resetting,
                // so in practice the slide and spring-back advance once per frame after a release.
                if(resetting)
                {
                    ResetUpdate();
                    if(__moving != null)
                    {
                        __moving(this);
                    }
                }
            }
            else if(state == State.Animating)
            {
                Animation_Update();
                if(__moving != null)
                {
                    __moving(this);
                }
            }
        }
    }

    private void Init()
    {
        // Start, Focus and Animate all call Init; the state check lets only the first call capture
        // the origin and the camera.
        if(state == State.NotInitialized)
        {
            _originLocal = _transform.localPosition;
            _origin = _transform.position;

            if(findCamera)
            {
                camera = UnityHelper.FindCameraUpTree(gameObject);

                camera = (camera == null) ? Camera.main : camera;
            }

            state = State.Ready;
        }
    }

    public void SetRatio(float pRatioX, float pRatioY)
    {
        _position = _transform.localPosition;

        _position.x = rangeX.Lerp(pRatioX);
        _position.y = rangeY.Lerp(pRatioY);

        _transform.localPosition = _positionPrevious = _position;
    }

    public void ResetTarget()
    {
        _transform.localPosition = _originLocal;
    }

    /// <summary>
    /// Clamp works in world space relative to _origin and is used for dragging and resetting.
    /// ClampLocal, used by Animation_Lerp, applies the ranges to local coordinates directly.
    /// </summary>
    private void Clamp(ref Vector3 pPosition)
    {
        if(clampX)
        {
            pPosition.x = _origin.x + rangeX.Clamp(pPosition.x - _origin.x);
        }

        if(clampY)
        {
            pPosition.y = _origin.y + rangeY.Clamp(pPosition.y - _origin.y);
        }
    }

    private void ClampLocal(ref Vector3 pPosition)
    {
        if(clampX)
        {
            pPosition.x = rangeX.Clamp(pPosition.x);
        }

        if(clampY)
        {
            pPosition.y = rangeY.Clamp(pPosition.y);
        }
    }

    /// <summary>
    /// Offsets are folded into the span that starts at from and runs for length. C#'s % keeps the
    /// sign of the dividend, so a result below from gets length added. With from 0 and length 10,
    /// an offset of 13 becomes 3, and -3 stays -3 after % and then becomes 7.
    /// </summary>
    private void Wrap(ref Vector3 pPosition)
    {
        float offset;
        if(wrapX)
        {
            offset = pPosition.x - _origin.x;
            offset = (offset - rangeX.from) % rangeX.length + rangeX.from;
            offset = (offset < rangeX.from) ? rangeX.length + offset : offset;
            pPosition.x = _origin.x + offset;
        }

        if(wrapY)
        {
            offset = pPosition.y - _origin.y;
            offset = (offset - rangeY.from) % rangeY.length + rangeY.from;
            offset = (offset < rangeY.from) ? rangeY.length + offset : offset;
            pPosition.y = _origin.y + offset;
        }
    }

    /// <summary>
    /// Both axes step from the current transform position and are then re-clamped and wrapped.
    /// __stop fires and resetting ends only in a frame where both axes report done.
    /// </summary>
    private void ResetUpdate()
    {
        bool resetX = false;
        bool resetY = false;

        _position = _transform.position;

        resetX = Reset(slideX, elasticX, rangeX, 0 /* Vector Index */);

        resetY = Reset(slideY, elasticY, rangeY, 1 /* Vector Index */);

        Clamp(ref _position);
        Wrap(ref _position);

        _transform.position = _position;

        if(resetX && resetY)
        {
            resetting = false;

            if(__stop != null)
            {
                __stop(this);
            }
        }
    }

    /// <summary>
    /// Steps one axis of _position and velocity (pVectorIndex 0 for x, 1 for y) and reports whether
    /// that axis has settled. An axis with neither slide nor elastic counts as settled at once.
    /// </summary>
    private bool Reset(bool pSlide, bool pElastic, Range pElasticRange, int pVectorIndex)
    {
        float opposing_force = 0f;

        bool slideDone = (pSlide) ? false : true;
        bool elasticDone = (pElastic) ? false : true;

        if(pSlide)
        {
            // Each frame multiplies the velocity by 1 / (1 + dt * friction). With dt 0.02 and
            // friction 5 that is about 0.91 per frame. Sliding ends once the speed drops below
            // velocityThreshold.
            opposing_force = 1 / (1 + Time.deltaTime * friction);
            velocity[pVectorIndex] *= opposing_force;
            _position[pVectorIndex] += velocity[pVectorIndex] * Time.deltaTime;

            if(Mathf.Abs(velocity[pVectorIndex]) < velocityThreshold)
            {
                slideDone = true;
            }
        }

        if(pElastic)
        {
            if(_position[pVectorIndex] - _origin[pVectorIndex] < pElasticRange.min)
            {
                // This factor equals -dt * elasticity, so each frame removes that share of the
                // overshoot. With dt 0.02 and elasticity 20, an overshoot of 0.2 below min shrinks
                // to 0.12.
                opposing_force = 1f - (1 + Time.deltaTime * elasticity);
                _position[pVectorIndex] += (_position[pVectorIndex] - (_origin[pVectorIndex] + pElasticRange.min)) * opposing_force;

                // Within elasticityThreshold of the edge, the axis snaps onto it. elasticDone
                // stays false in this frame and becomes true in the next, when the position is in
                // range.
                if(pElasticRange.min - (_position[pVectorIndex] - _origin[pVectorIndex]) < elasticityThreshold)
                {
                    _position[pVectorIndex] = _origin[pVectorIndex] + pElasticRange.min;
                }
            }
            else if(_position[pVectorIndex] - _origin[pVectorIndex] > pElasticRange.max)
            {
                opposing_force = 1f - (1 + Time.deltaTime * elasticity);
                _position[pVectorIndex] += (_position[pVectorIndex] - (_origin[pVectorIndex] + pElasticRange.max)) * opposing_force;

                if(_position[pVectorIndex] - _origin[pVectorIndex] - pElasticRange.max < elasticityThreshold)
                {
                    _position[pVectorIndex] = _origin[pVectorIndex] + pElasticRange.max;
                }
            }
            else
            {
                elasticDone = true;
            }
        }

        if(!pSlide && !pElastic)
        {
            elasticDone = slideDone = true;
        }

        return elasticDone && slideDone;
    }

    /// <summary>
    /// Acts only in Ready, so a release during an animation does nothing here. It records the final
    /// finger-based position, starts the reset, and settles the forwarded press before raising
    /// __release with the canceled flag.
    /// </summary>
    protected void ProcessRelease(bool pCanceled = false)
    {
        if(state == State.Ready)
        {
            InputHelper.Tap_Position(ref _touchPosition);

            _touchPosition = camera.ScreenToWorldPoint(_touchPosition);

            _position = _touchPosition - _offset;

            resetting = true;

            if(cascadeToButtons)
            {
                if(touchCascade != null)
                {
                    // Unlike the per-axis check in Update, this tap test uses the straight-line
                    // distance from the start. A canceled drag always cancels the forwarded press.
                    if(
                        Vector3.Distance(_touchPosition, _touchPositionStart) < moveThreshold
                        && touchTime < timeThreshold
                        && !pCanceled
                        )
                    {
                        touchCascade.Released();
                    }
                    else
                    {
                        touchCascade.Canceled();
                    }

                    touchCascade = null;
                }
            }

            if(__release != null)
            {
                __release(this, pCanceled);
            }
        }
    }

    public void Focus(Vector3 pLocalPosition, Vector3 pLocalOffset)
    {
        Init();

        // Places the target at the parent-space point made by negating pLocalPosition and adding
        // pLocalOffset, then clamps and wraps it in world space.
        _position = _transform.parent.TransformPoint((pLocalPosition * -1) + pLocalOffset);
        Clamp(ref _position);
        Wrap(ref _position);

        _transform.position = _position;

        _position = _transform.position;
    }

    /// <summary>
    /// Ends the reset and any animation without moving the target. Reset below does the same and
    /// also returns the target to its starting local position.
    /// </summary>
    public void StopVelocity()
    {
        velocity = Vector3.zero;
        resetting = false;
        state = State.Ready;
    }

    public void Reset()
    {
        velocity = Vector3.zero;
        resetting = false;
        state = State.Ready;

        _position = _originLocal;
        _positionPrevious = _position;
        _transform.localPosition = _position;
    }

    public virtual void Enable()
    {
       // Enable and Disable set two flags: this component's active flag, which gates Update, and
       // the registered touch's flag.
       active = touch.active = true;
    }

    public virtual void Disable()
    {
        active = touch.active = false;
    }

    public virtual void ClearEvents()
    {
        __moving = null;
        __release = null;
        __stop = null;
    }

    public void Animate(Vector3 pLocalPoition, float pTime, TweenHelper.EaseType pEase, bool pInterruptable = true, System.Action<InputColliderTouchDragger> pCallback = null)
    {
        Init();

        animationFrom = _transform.localPosition;
        // The destination is the negated point, as in Focus. The ease is looked up by the enum's
        // integer value, so the enum order must match TweenHelper.EaseMethods.
        animationTo = pLocalPoition * -1;
        animationInterruptable = pInterruptable;
        animationTime = 0f;
        animationTimeTotal = pTime;
        animationEase = TweenHelper.EaseMethods[(int)pEase];
        __animationCompleted = pCallback;
        state = State.Animating;
    }

    private void Animation_Update()
    {
        animationTime += Time.deltaTime;

        if(animationTime >= animationTimeTotal)
        {
            Animation_Lerp(1.0f);
            state = State.Ready;
            if(__animationCompleted != null)
            {
                // The callback is cleared before it is invoked, so a callback that starts a new
                // Animate keeps its newly assigned callback.
                System.Action<InputColliderTouchDragger> reference = __animationCompleted;
                __animationCompleted = null;
                reference(this);
            }
        }
        else
        {
            Animation_Lerp(animationTime / animationTimeTotal);
        }
    }

    private void Animation_Lerp(float pRatio)
    {
        float eased = animationEase(0f, 1f, pRatio);
        _position = Vector3.Lerp(animationFrom, animationTo, eased);
        // Animation moves in local space, so ClampLocal is used here and no wrapping is applied.
        ClampLocal(ref _position);
        _transform.localPosition = _position;
    }

    public void Animation_Stop()
    {
        // Stopping leaves the target where it is and drops the completion callback without calling
        // it.
        if(state == State.Animating)
        {
            __animationCompleted = null;
            state = State.Ready;
        }
    }

    public void AutoScroll(float pX, float pY)
    {
        state = State.Scrolling;
    }

    protected virtual void Input_Set()
    {
        touch = InputManager.Collider_Add
        (
            (GetComponent<Collider2D>() == null) ? GetComponent<Collider>() : null, // Collider
            (GetComponent<Collider2D>() != null) ? GetComponent<Collider2D>() : null, // Collider2D
            camera, // Cam
            Input_Pressed, // Press
            Input_Released, // Release
            Input_Canceled // Cancel
        );
    }

    protected virtual void Input_Clear()
    {
        InputManager.Collider_Remove(touch);
    }

    protected virtual void Input_Pressed() // Press
    {
        if((state == State.Animating) && animationInterruptable)
        {
            Animation_Stop();
        }

        if(state == State.Ready)
        {
            resetting = false;

            // The world origin is recomputed from the local origin on every press, so the ranges
            // follow a parent that has moved since Init.
            _origin = _transform.parent.TransformPoint(_originLocal);

            InputHelper.Tap_Position(ref _touchPosition);

            _touchPosition = camera.ScreenToWorldPoint(_touchPosition);

            _touchPositionStart = _touchPosition;
            _position = _positionPrevious = _transform.position;
            _offset = _touchPosition - _transform.position;
            touchTime = 0f;
            velocityInit = false;

            // The dragger's own touch is flagged inactive only around the closest-collider lookup.
            // The tap position is read again because _touchPosition now holds a world point, while
            // the lookup is given the screen position.
            if(cascadeToButtons)
            {
                touch.active = false;
                InputHelper.Tap_Position(ref _touchPosition);
                touchCascade = InputManager.Collider_GetClosest(ref _touchPosition);

                if(touchCascade != null)
                {
                    // The forwarded press is given pointer id 0.
                    touchCascade.Pressed(0);
                }

                touch.active = true;
            }
        }
    }

    protected virtual void Input_Released() // Release
    {
        ProcessRelease();
    }

    private void Input_Canceled() // Cancel
    {
        ProcessRelease(true);
    }
}
