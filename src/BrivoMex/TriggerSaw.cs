/*
 * Saw hazard whose blade spins during Play. It kills an entering Jelly or Interactable and
 * releases it right away so the trigger can capture again.
 */
using UnityEngine;

namespace BrivoMex
{
	public class TriggerSaw : Trigger 
	{
		/// <summary>
		/// The sign sets the blade's spin direction around the trigger's right axis, and the value
		/// is scaled by frame time.
		/// </summary>
		private const float SPEED = -4f;
		public Transform blade;

		#region Main Methods
		private void Update () 
		{
			if (PlayGlobal.level.state == PlayLevel.State.Play) 
			{
				blade.RotateAround (_transform.right, SPEED * Time.deltaTime);
			}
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
                // Releasing right after the death clears occupied through the base release path.
                Affector_Release();
			} 
            else if (_interactable != null) 
            {
                _interactable.Die();
                Affector_Release();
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
