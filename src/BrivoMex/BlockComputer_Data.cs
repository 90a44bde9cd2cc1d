/*
 * Serialized settings read by BlockComputer.Execute: the camera target and the trigger actions to
 * run in order.
 */
using UnityEngine;

namespace BrivoMex
{
	public class BlockComputer_Data : MonoBehaviour
	{	
		public BlockComputer.CameraTarget cameraTarget = null;
		public TriggerAction[] actions = null;
	}
}
