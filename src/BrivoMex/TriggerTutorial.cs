/*
 * Trigger that shows a tutorial dialog showDelay seconds after a Jelly enters, up to showCount
 * times. Any delayed open still pending is cancelled before a new one is scheduled and when the
 * trigger is destroyed.
 */
using UnityEngine;
using CymeLio.Localization;
using CymeLio;

namespace BrivoMex
{
    public class TriggerTutorial : Trigger
    {
        public TutorialDialogSource tutorial;
        public int showCount;
        public float showDelay;

        private int count;
        private Global.WaitItem waitHandle = null;

        #region Main Methods
        protected override void OnDestroy()
        {
            // The pending wait is cancelled before the base clears the trigger's own state and
            // listeners.
            if (CymeLio.Global.instance != null)
            {
                CymeLio.Global.instance.Wait_Remove(waitHandle);
            }

            base.OnDestroy();
        }
        #endregion

        #region Trigger Contact Methods
        protected override void Enter(TriggerAffector pObject)
        {
            base.Enter(pObject);

            PlayGlobal.game.Input_Flush();

            Jelly _jelly = pObject.GetComponent<Jelly>();

            // Only jelly entries count toward showCount. A wait still pending from an earlier
            // entry is dropped, so only the latest dialog opens.
            if (_jelly != null && count < showCount)
            {
                Global.instance.Wait_Remove(waitHandle);

                count++;

                waitHandle = Global.instance.Wait(showDelay, () =>
                {
                    PlayGlobal.tutorials.Open(tutorial);
                });
            }
        }
        #endregion
    }
}
