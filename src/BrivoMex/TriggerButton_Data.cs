/*
 * Inspector settings for a TriggerButton: its camera target and the actions it runs on enter and
 * on exit.
 */
using UnityEngine;

namespace BrivoMex
{
    public class TriggerButton_Data : MonoBehaviour
    {
        public Trigger.CameraTarget cameraTarget;
        public TriggerAction[] actionsEnter;
        public TriggerAction[] actionsExit;
    }
}
