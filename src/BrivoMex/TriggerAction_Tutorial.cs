/*
 * Trigger action that opens a tutorial dialog showDelay seconds after it runs, at most showCount
 * times. Any delayed open still pending is cancelled before a new one is scheduled and when the
 * object is destroyed.
 */
using UnityEngine;
using CymeLio.Localization;
using CymeLio;

namespace BrivoMex
{
	public class TriggerAction_Tutorial : TriggerAction 
    {
		public TutorialDialogSource tutorial;
        public int showCount;
        public float showDelay;

        private int count;
        private Global.WaitItem waitHandle = null;
		
		#region Main Methods
		private void Awake () 
        {
		
		}

        private void OnDestroy()
        {
            // The global instance may already be gone during teardown, so the wait is cancelled
            // only while it still exists.
            if (CymeLio.Global.instance != null)
            {
                CymeLio.Global.instance.Wait_Remove(waitHandle);
            }
        }
		#endregion

		#region Action Methods
		public override bool Execute (GameObject pCaller) 
        {
            if (!base.Execute(pCaller))
            {
                return false;
            }

            // count is raised when an open is scheduled, not when the dialog appears. With a
            // showCount of 0 nothing is ever shown.
            if (count < showCount)
            {
                Global.instance.Wait_Remove(waitHandle);

                count++;

                waitHandle = Global.instance.Wait(showDelay, () =>
                {
                    PlayGlobal.tutorials.Open(tutorial);
                });
            }

            return true;
		}
		#endregion
	}
}
