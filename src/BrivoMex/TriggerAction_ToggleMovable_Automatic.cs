using UnityEngine;

namespace BrivoMex
{
    /// <summary>
    /// Action that toggles automatic movement on the same object's BlockMovable each time it is
    /// executed.
    /// </summary>
    [RequireComponent(typeof(BlockMovable))]
    public class TriggerAction_ToggleMovable_Automatic : TriggerAction
    {
        private BlockMovable block;

        #region Main Methods
        private void Awake()
        {
            block = GetComponent<BlockMovable>();
        }
        #endregion

        #region Action Methods
        public override void Execute(GameObject pCaller)
        {
            base.Execute(pCaller);

            block.Automatic_Toggle();
        }
        #endregion
    }
}
