/*
 * Trigger action that calls Move on the BlockMovable of its own object whenever a trigger runs it
 * during Play. The block is cached in Awake.
 */
using UnityEngine;

namespace BrivoMex
{
    [RequireComponent(typeof(BlockMovable))]
    public class TriggerAction_ToggleMovable : TriggerAction
    {
        private BlockMovable block;

        #region Main Methods
        private void Awake()
        {
            block = GetComponent<BlockMovable>();
        }
        #endregion

        #region Action Methods
        public override bool Execute(GameObject pCaller)
        {
            if (!base.Execute(pCaller))
            {
                return false;
            }

            block.Move();
            return true;
        }
        #endregion
    }
}
