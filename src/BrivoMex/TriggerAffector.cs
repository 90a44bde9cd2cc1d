/*
 * Marks an object as something triggers can capture, and holds the capture state that Trigger and
 * TriggerButton move forward. Captured and Released set the end state and raise __captured or
 * __released with the trigger involved. The Capturing and Releasing states are set directly
 * through Set. The object may carry a Jelly, an Interactable or both, and falling and position
 * calls are passed on to whichever of them is present.
 */
using UnityEngine;

namespace BrivoMex
{
    public class TriggerAffector : MonoBehaviour
    {
        /// <summary>
        /// Cycle: Released, then Capturing, then Captured, then Releasing, then Released again.
        /// </summary>
        public enum State
        {
            Released,
            Capturing,
            Captured,
            Releasing
        }

        [HideInInspector]
        public State state = State.Released;
        [HideInInspector]
        public Transform _transform;

        private Jelly jelly;
        private Interactable interactable;

        public event System.Action<Trigger> __captured;
        public event System.Action<Trigger> __released;

        #region Main Methods

        private void Awake()
        {
            _transform = GetComponent<Transform>();

            jelly = GetComponent<Jelly>();
            interactable = GetComponent<Interactable>();

            Events_Set();
        }

        void OnDestroy()
        {
            Events_Clear();
        }
        #endregion

        #region State Methods
        public void Set(State pState)
        {
            state = pState;
        }

        public void Captured(Trigger pTrigger)
        {
            Set(State.Captured);

            if (__captured != null)
            {
                __captured(pTrigger);
            }
        }

        public void Released(Trigger pTrigger)
        {
            Set(State.Released);

            if (__released != null)
            {
                __released(pTrigger);
            }
        }
        #endregion

        #region Falling Methods
        /// <summary>
        /// With both components present, the Interactable's value wins because it is read last.
        /// With neither present, the result is false.
        /// </summary>
        public bool IsFalling()
        {
            bool _result = false;

            if (jelly != null)
            {
                _result = jelly.falling;
            }

            if (interactable != null)
            {
                _result = interactable.falling;
            }

            return _result;
        }
        #endregion

        #region Movement Methods
        /// <summary>
        /// When both components are present, each one receives the position.
        /// </summary>
        public void SetPosition(Vector3 pPosition)
        {
            if (jelly != null)
            {
                jelly.position = pPosition;
            }

            if (interactable != null)
            {
                interactable.SetFinalPosition(pPosition);
            }
        }
        #endregion

        #region Events

        #region Event Set & Clear Methods
        protected virtual void Events_Set()
        {

        }

        protected virtual void Events_Clear()
        {

        }
        #endregion
        #endregion
    }
}
