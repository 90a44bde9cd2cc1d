/*
 * Extends the touch button so each press, release and cancel first raises the base class's C#
 * events and then calls the matching EventObjectData, when one is assigned.
 */
using UnityEngine;

public class InputColliderTouchEventedButton : InputColliderTouchButton
{
    public EventObjectData eventPressed;
    public EventObjectData eventReleased;
    public EventObjectData eventCanceled;

    protected override void Input_Pressed()
    {
        base.Input_Pressed();

        if(eventPressed != null)
        {
            eventPressed.Call();
        }
    }

    protected override void Input_Released()
    {
        base.Input_Released();

        if(eventReleased != null)
        {
            eventReleased.Call();
        }
    }

    protected override void Input_Canceled()
    {
        base.Input_Canceled();

        if(eventCanceled != null)
        {
            eventCanceled.Call();
        }
    }
}
