/*
 * Registers itself as the global environment on Awake, destroys its lights object at once and
 * starts with the back object hidden.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Environment : MonoBehaviour 
	{
		public GameObject				lights;
		
		public GameObject				front;
		public GameObject				back;

		public void Awake(){
			PlayGlobal.environment = this;

			Destroy(lights);
			
			back.SetActive(false);
		}
	}
}
