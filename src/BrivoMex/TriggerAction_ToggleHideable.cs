/*
 * Trigger action that toggles the BlockHideable on its own object whenever a trigger runs it
 * during Play. RequireComponent makes the block available for Awake to cache.
 */
using UnityEngine;

namespace BrivoMex
{
    [RequireComponent(typeof(BlockHideable))]
    public class TriggerAction_ToggleHideable : TriggerAction
    {
        private BlockHideable block;

        #region Main Methods
        private void Awake()
        {
            block = GetComponent<BlockHideable>();
        }
        #endregion

        #region Action Methods
        public override bool Execute(GameObject pCaller)
        {
            if (!base.Execute(pCaller))
            {
                return false;
            }

            block.Toggle();
            return true;
        }
        #endregion
    }
}
