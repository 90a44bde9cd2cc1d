/*
 * Spike hazard: an entering Jelly dies and is released right away, while a movable Interactable is
 * impaled on the spikes and stays captured.
 */
using UnityEngine;

namespace BrivoMex
{
	public class TriggerSpikes : Trigger 
	{
		#region Function Methods
        /// <summary>
        /// Left empty, like the base Init.
        /// </summary>
        public override void Init()
		{
		}
		#endregion

		#region Trigger Contact Methods
        protected override void Enter(TriggerAffector pObject) 
        {
            base.Enter (pObject);

            Jelly _jelly = pObject.GetComponent<Jelly> ();
            Interactable _interactable = pObject.GetComponent<Interactable>();

            PlayGlobal.game.Input_Flush();

            if (_jelly != null) 
            {
                _jelly.Die();
                Affector_Release();
			} 
            else if (_interactable != null && _interactable.moveable) 
            {
                _interactable.Impale(this);
			}
		}

        protected override void Exit(TriggerAffector pAffector) 
        {
            base.Exit (pAffector);

            PlayGlobal.game.Input_Flush();
        }
		#endregion
	}
}
