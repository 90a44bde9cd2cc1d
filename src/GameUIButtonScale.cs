using UnityEngine;

/// <summary>
/// A touch button that shrinks while held: pressed it scales to scalePressed times its resting
/// scale, and a release or cancel puts the resting scale back.
/// </summary>
public class GameUIButtonScale : InputColliderTouchButton
{
    public float scalePressed = 0.9f;

    private Vector3 scaleOrigin;

    /// <summary>
    /// The resting scale is read here, not in Awake, because subclasses (MapButton) declare their
    /// own Awake.
    /// </summary>
    public override void Init()
    {
        if(!initialized)
        {
            scaleOrigin = transform.localScale;
        }

        base.Init();
    }

    protected override void Input_Pressed()
    {
        transform.localScale = scaleOrigin * scalePressed;

        base.Input_Pressed();
    }

    protected override void Input_Released()
    {
        transform.localScale = scaleOrigin;

        base.Input_Released();
    }

    protected override void Input_Canceled()
    {
        transform.localScale = scaleOrigin;

        base.Input_Canceled();
    }
}
