using UnityEngine;

namespace BrivoMex
{
    /// <summary>
    /// Base for the actions that triggers run. Subclasses call base.Execute first and run their
    /// own action only when it returns true.
    /// </summary>
    public abstract class TriggerAction : MonoBehaviour
    {
        public virtual bool Execute(GameObject pCaller)
        {
            // False outside the Play state, so subclasses leave their own action undone.
            if (PlayGlobal.level.state != PlayLevel.State.Play)
            {
                return false;
            }

            return true;
        }
    }
}
