/*
 * Runs a grid-cell trigger. It polls the level grid at an entry offset for a dynamic object that
 * has a TriggerAffector, captures it, and releases it once the object has left the entry and exit
 * cells. Start adds the trigger to the level's trigger collection, and Check runs only through
 * SlowUpdate while the level is in Play. An affector moves from Released to Capturing to Captured,
 * then from Releasing back to Released. In this base class both steps finish at once through the
 * Event_Affector_* methods, while subclasses may finish them later. Enter and Exit can also turn
 * the camera toward a target, and subclasses react to flip and undo through the virtual event
 * handlers.
 */
using UnityEngine;
using CymeLio;
using CymeLio.Localization;

namespace BrivoMex
{
    public class Trigger : MonoBehaviour
    {
        /// <summary>
        /// When false, Check does nothing, so the trigger neither captures nor releases.
        /// </summary>
        public bool active = true;
        /// <summary>
        /// When true, capture needs the level's down direction to be exactly opposite this
        /// trigger's up, which means the trigger faces up under the current gravity.
        /// </summary>
        public bool activeOnUp = false;
        /// <summary>
        /// Local offset to the cell scanned for an arriving object. Awake rotates it into world
        /// space once, so a later rotation of the trigger does not change it.
        /// </summary>
        public Vector3 offsetEnter = new Vector3();
        /// <summary>
        /// Offset to the cell an occupier must leave before it is released. It is rotated into
        /// world space in Awake, like offsetEnter.
        /// </summary>
        public Vector3 offsetExit = new Vector3();
        public CameraTarget cameraTarget;

        protected Transform _transform;
        /// <summary>
        /// Set on capture and cleared only in Event_Affector_Released. While it is true, Check
        /// looks for the occupier leaving instead of for a new arrival.
        /// </summary>
        [HideInInspector]
        public bool occupied = false;
        [HideInInspector]
        public GridObject occupier;
        [HideInInspector]
        public TriggerAffector affector;
        protected HistoryTarget_Trigger history;
        private Global.WaitItem waitHandle = null;
        /// <summary>
        /// Counts the camera moves done so far and is compared with cameraTarget.count. It is never
        /// reset in the code shown.
        /// </summary>
        protected int cameraTargetCount;
        /// <summary>
        /// Scratch result of the grid lookups, reused on every Check.
        /// </summary>
        private GridObject _objectA;
        private GridObject _objectB;


        #region Main Methods
        public virtual void Awake()
        {
            // TriggerCollect destroys this component again right after base Awake.
            history = gameObject.AddComponent<HistoryTarget_Trigger>();

            _transform = transform;

            // The offsets are multiplied by the rotation at wake time, so they follow how the
            // trigger was placed in the level.
            offsetEnter = _transform.rotation * offsetEnter;
            offsetExit = _transform.rotation * offsetExit;

            Events_Set();
        }

        protected virtual void OnDestroy()
        {
            _transform = null;
            occupier = null;

            Events_Clear();
        }

        protected virtual void OnEnable()
        {
            _transform = transform;
        }

        public virtual void Start()
        {
            PlayGlobal.level.triggers.Add(this);
            Init();
        }

        public virtual void SlowUpdate()
        {
            // Triggers are not evaluated in states other than Play.
            if (PlayGlobal.level.state == PlayLevel.State.Play)
            {
                Check();
            }
        }

        public virtual void Init()
        {

        }

        public virtual void Check()
        {
            if (active)
            {
                // Example with activeOnUp set and the trigger's up at (0,1,0): capture proceeds
                // only while the level's down equals (0,-1,0).
                if (!occupied && (!activeOnUp || (activeOnUp && PlayGlobal.level.orientation.down == _transform.up * -1)))
                {
                    _objectA = PlayGlobal.level.grid.Dynamic_At(_transform.position.x + offsetEnter.x, _transform.position.y + offsetEnter.y, _transform.position.z + offsetEnter.z);
                    if (_objectA != null)
                    {
                        affector = _objectA.GetComponent<TriggerAffector>();
                        // An object without a TriggerAffector is ignored. occupied stays false, so
                        // the next Check tries again.
                        if (affector)
                        {
                            occupied = true;
                            occupier = _objectA;
                            Enter(affector);
                        }
                    }
                }
                else if (occupied && affector != null && affector.state == TriggerAffector.State.Captured)
                {
                    _objectA = PlayGlobal.level.grid.Dynamic_At(_transform.position.x + offsetExit.x, _transform.position.y + offsetExit.y, _transform.position.z + offsetExit.z);
                    _objectB = PlayGlobal.level.grid.Dynamic_At(_transform.position.x + offsetEnter.x, _transform.position.y + offsetEnter.y, _transform.position.z + offsetEnter.z);
                    // Exit fires when the occupier is not in the exit cell and either has left the
                    // entry cell or, under activeOnUp, still sits there but the trigger no longer
                    // faces up, for example after gravity changed.
                    if (_objectA != occupier
                    && (_objectB != occupier
                    || (_objectB == occupier && activeOnUp && PlayGlobal.level.orientation.down != _transform.up * -1)))
                    {
                        Exit(affector);
                    }
                }
            }
        }

        protected virtual void Enter(TriggerAffector pAffector)
        {
            // Capture starts before the camera move. When useTriggerer is set, the camera looks at
            // the entering object instead of at the fixed target.
            Affector_Capture();

            DoCameraLook(cameraTarget.useTriggerer ? pAffector.transform : cameraTarget.target, cameraTarget.enter);
        }

        protected virtual void Exit(TriggerAffector pAffector)
        {
            Affector_Release();

            DoCameraLook(cameraTarget.useTriggerer ? pAffector.transform : cameraTarget.target, cameraTarget.exit);
        }

        /// <summary>
        /// Camera settings. A time of 0 or less turns camera moves off, and a count of 0 allows any
        /// number of moves.
        /// </summary>
        [System.Serializable]
        public class CameraTarget
        {
            public float time;
            public Transform target;
            public bool enter;
            public bool exit;
            public bool useTriggerer;
            public int count;
        }

        protected void DoCameraLook(Transform pTarget, bool pStateActive)
        {
            if (cameraTarget.time > 0
            && pTarget != null && pStateActive)
            {
                // Example: with count 2, the first two qualifying enters or exits move the camera
                // and the third does not. With count 0 every one moves it.
                if (cameraTarget.count == 0
                || cameraTargetCount < cameraTarget.count)
                {
                    PlayGlobal.camera.Target(pTarget, cameraTarget.time);

                    cameraTargetCount++;
                }
            }
        }

        #endregion

        #region Affector Contact Methods
        /// <summary>
        /// The base version sets Capturing and then Event_Affector_Captured sets Captured at once.
        /// TriggerButton overrides this to animate between the two.
        /// </summary>
        protected virtual void Affector_Capture()
        {
            affector.Set(TriggerAffector.State.Capturing);

            Event_Affector_Captured();
        }

        public virtual void Affector_Release()
        {
            affector.Set(TriggerAffector.State.Releasing);

            Event_Affector_Released();
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Called from Awake and undone by Events_Clear in OnDestroy. Any listener added here must
        /// also be removed there.
        /// </summary>
        protected virtual void Events_Set()
        {
            EventManager.AddListener("FLIP_COMPLETE", Event_Flip_Complete);

            EventManager.AddListener("LEVEL_UNDO", Event_Level_Undo_Completed);
            EventManager.AddListener("LEVEL_UNDO_STARTED", Event_Level_Undo_Started);
        }

        protected virtual void Events_Clear()
        {
            EventManager.RemoveListener("FLIP_COMPLETE", Event_Flip_Complete);

            EventManager.RemoveListener("LEVEL_UNDO", Event_Level_Undo_Completed);
            EventManager.RemoveListener("LEVEL_UNDO_STARTED", Event_Level_Undo_Started);
        }

        protected virtual void Event_Flip_Complete(object pData)
        {

        }

        protected virtual void Event_Level_Undo_Completed(object pData)
        {

        }

        protected virtual void Event_Level_Undo_Started(object pData)
        {

        }

        protected virtual void Event_Affector_Captured()
        {
            affector.Captured(this);
        }

        /// <summary>
        /// occupied is cleared before the affector is notified. After that the references are
        /// dropped, so the next Check can capture a new object.
        /// </summary>
        protected virtual void Event_Affector_Released()
        {
            occupied = false;
            affector.Released(this);
            occupier = null;
            affector = null;
        }
        #endregion
    }
}
