using UnityEngine;

namespace BrivoMex
{
    /// <summary>
    /// Base for the actions that triggers run. Subclasses call base.Execute first.
    /// </summary>
    public abstract class TriggerAction : MonoBehaviour
    {
        public virtual void Execute(GameObject pCaller)
        {
            // This return only leaves the base method. Subclasses still run their own action
            // outside the Play state.
            if (PlayGlobal.level.state != PlayLevel.State.Play)
            {
                return;
            }
        }
    }
}
