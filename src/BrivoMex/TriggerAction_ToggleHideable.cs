using UnityEngine;

namespace BrivoMex
{
    /// <summary>
    /// Action that toggles the BlockHideable on the same object each time it is executed.
    /// </summary>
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
        public override void Execute(GameObject pCaller)
        {
            base.Execute(pCaller);

            block.Toggle();
        }
        #endregion
    }
}
