/*
 * Holds an inspector-set title ID and a hidden player ID field, with no behaviour of its own.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

namespace BrivoMex
{
	public class PlayFabManager : MonoBehaviour 
	{
		public string titleID;

		[HideInInspector]
		public string playFabId;
	}
}
