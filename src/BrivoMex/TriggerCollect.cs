/*
 * Trigger that passes a captured Jelly to the Collect component on the same object and then sets
 * active to false, so it collects at most once. Awake destroys the history component that base
 * Awake added.
 */
using UnityEngine;

namespace BrivoMex
{
    public class TriggerCollect : Trigger
    {
        private Collect collect;

        #region Main Methods
        public override void Awake()
        {
            base.Awake();

            DestroyObject(history);
            history = null;

            collect = GetComponent<Collect>();
        }

        public override void Init()
        {
            base.Init();
        }
        #endregion

        #region Trigger Contact Methods
        protected override void Enter(TriggerAffector pObject)
        {
            Jelly _jelly = pObject.GetComponent<Jelly>();

            if (_jelly != null)
            {
                base.Enter(pObject);

                active = false;
                collect.Event_Collected(_jelly);
            }
            else
            {
                // A non-jelly object skips base Enter, so it is never put into Capturing. occupied
                // is reset so Check keeps scanning the entry cell.
                occupied = false;
            }
        }
        #endregion
    }
}
