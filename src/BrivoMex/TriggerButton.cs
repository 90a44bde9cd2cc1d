/*
 * Button trigger that animates the object it captures. Affector_Capture starts a squash toward the
 * button top over CAPTURE_TIME, and Update advances it each frame until it calls
 * Event_Affector_Captured. Release restores the scale over RELEASE_TIME before
 * Event_Affector_Released runs. Enter and Exit play the press and release animations and run the
 * action lists from TriggerButton_Data. When an undo starts, any running tween snaps to its end.
 * After an undo or flip completes, Update waits at least one frame, and for the object to stop
 * falling, before it reapplies the captured or released pose.
 */
using UnityEngine;

namespace BrivoMex
{
	public class TriggerButton : Trigger 
    {
        private const string ANIMATION_DOWN = "Button Down";
        private const string ANIMATION_UP = "Button Up";

        /// <summary>
        /// Distance along the button's up axis at which the captured object is placed.
        /// </summary>
        private const float AFFECTOR_OFFSET = 0.14f;
        private const float CAPTURE_TIME = 1f;
        private const float RELEASE_TIME = 1f;
        /// <summary>
        /// Scale kept along the button's up axis when fully pressed. Since 1 - 0.7 = 0.3, that much
        /// is removed from that axis.
        /// </summary>
        private static readonly float CAPTURE_SCALE = 0.7f;

        public TriggerButton_Data data;
        [HideInInspector]
        public bool on;

        private HistoryTarget_Button localHistory;
        private Animation animation;
        private GridObject grid;
        private float affectorTime = 0;
        /// <summary>
        /// Length of the tween now running. It is set to CAPTURE_TIME or RELEASE_TIME when each
        /// capture or release starts.
        /// </summary>
        private float affectorTimeTotal = CAPTURE_TIME;
        private Vector3 affectorScaleFrom = new Vector3(1f, 1f, 1f);
        private Vector3 affectorScaleTo = new Vector3();
        private Vector3 affectorPositionTo = new Vector3();
        private Vector3 affectorPositionFrom = new Vector3();
        /// <summary>
        /// Set by the undo-completed event and cleared by Update once the pose has been reapplied.
        /// </summary>
        private bool affectorRefreshRewind;
        private bool affectorRefreshFlip;
        /// <summary>
        /// Affector captured when the last undo started. Update uses it to restore the released
        /// pose if the undo removed the capture.
        /// </summary>
        private TriggerAffector affectorPrevious;
        /// <summary>
        /// Set to 0 by the flip and undo events and must reach 1 before Update acts. It is put back
        /// to 0 while the object is still falling, so the attempt repeats on the next frame.
        /// </summary>
        private int affectorRefreshFrame;

        #region Main Methods
        public override void Awake()
        {
            base.Awake();

            // Camera settings come from the data component and replace whatever the inspector set
            // on this trigger.
            cameraTarget = data.cameraTarget;
            animation = GetComponent<Animation>();
            grid = GetComponent<GridObject>();

            localHistory = gameObject.AddComponent<HistoryTarget_Button>();
        }

        public override void Start()
        {
            base.Start();

            if (grid != null)
            {
                PlayGlobal.level.grid.Add(grid);
            }
        }

        private void Update()
        {
            if (affector != null
            && occupied && affector.state == TriggerAffector.State.Capturing)
            {
                affectorTime += Time.deltaTime;

                // At the end the full pose is applied and the position is handed to the Jelly or
                // Interactable. Event_Affector_Captured then sets Captured, which stops this
                // branch.
                if (affectorTime >= affectorTimeTotal)
                {
                    Affector_Capture_Lerp(1f);

                    affector.SetPosition(_transform.position);

                    Event_Affector_Captured();
                }
                else
                {
                    Affector_Capture_Lerp(affectorTime / affectorTimeTotal);
                }
            }

            if (affector != null
            && occupied && affector.state == TriggerAffector.State.Releasing)
            {
                affectorTime += Time.deltaTime;

                // Once the time passes the total, the final scale is applied.
                // Event_Affector_Released then clears affector and occupied, which ends this
                // branch.
                if (affectorTime > affectorTimeTotal)
                {
                    Affector_Release_Lerp(1f);

                    Event_Affector_Released();
                }
                else
                {
                    Affector_Release_Lerp(affectorTime / affectorTimeTotal);
                }
            }

            if ((affectorRefreshRewind || affectorRefreshFlip))
            {
                if (affectorRefreshFrame < 1)
                {
                    affectorRefreshFrame++;

                    if (affectorRefreshFrame >= 1)
                    {
                        if (affectorRefreshFlip)
                        {
                            // After a flip, the captured pose is reapplied only once the object
                            // has stopped falling. Until then the flag stays set.
                            if (affector != null && occupied && affector.state == TriggerAffector.State.Captured && affector.IsFalling() == false)
                            {
                                Affector_Captured();

                                affectorRefreshFlip = false;
                            }
                        }

                        if (affectorRefreshRewind)
                        {
                            // No affector left after an undo means the undo removed the capture,
                            // so the object remembered at undo start gets its released state and
                            // full scale back.
                            if (affector == null && affectorPrevious != null && occupied == false && affectorPrevious.IsFalling() == false)
                            {
                                Affector_Released(affectorPrevious);

                                affectorRefreshRewind = false;
                            }

                            if (affector != null && occupied && affector.IsFalling() == false)
                            {
                                Affector_Captured();

                                affectorRefreshRewind = false;
                            }
                        }

                        // While the object is still falling, the frame counter goes back to 0 so
                        // the check repeats on the next frame. If nothing matched and nothing is
                        // falling, the flags stay set but no further attempt happens until the
                        // next flip or undo event.
                        if ((affector != null && affector.IsFalling()) || (affector == null && affectorPrevious != null && affectorPrevious.IsFalling()))
                        {
                            affectorRefreshFrame = 0;
                        }
                    }
                }
            }
        }
        #endregion

        #region Button State Methods
        /// <summary>
        /// Samples the last frame of the down or up animation, so the button jumps straight to its
        /// pressed or raised look without playing the animation.
        /// </summary>
        public void Set(bool pOn)
        {
            if (pOn)
            {
                UnityHelper.Animation_SampleLast(ANIMATION_DOWN, GetComponent<Animation>());
            }
            else
            {
                UnityHelper.Animation_SampleLast(ANIMATION_UP, GetComponent<Animation>());
            }

            on = pOn;
        }
        #endregion

        #region Trigger Contact Methods

        protected override void Enter(TriggerAffector pObject)
        {
            base.Enter(pObject);

            PlayGlobal.game.Input_Flush();

            on = true;

            animation.Play(ANIMATION_DOWN);

            PlayGlobal.game.Input_Flush();

            // Each action receives this button's game object as its caller and checks the Play
            // state itself.
            for (int i = 0; i < data.actionsEnter.Length; i++)
            {
                data.actionsEnter[i].Execute(gameObject);
            }
        }

        protected override void Exit(TriggerAffector pObject)
        {
            base.Exit(pObject);

            PlayGlobal.game.Input_Flush();

            on = false;

            animation.Play(ANIMATION_UP);

            for (int i = 0; i < data.actionsExit.Length; i++)
            {
                data.actionsExit[i].Execute(gameObject);
            }
        }
        #endregion

        #region Affector Contact Methods

        /// <summary>
        /// Does not call base, so Event_Affector_Captured is not raised here. Update raises it once
        /// the tween has finished.
        /// </summary>
        protected override void Affector_Capture()
        {
            affector.Set(TriggerAffector.State.Capturing);

            affectorTime = 0f;
            affectorTimeTotal = CAPTURE_TIME;
            affectorPositionFrom = affector._transform.position;
            affectorPositionTo = (_transform.position + (_transform.up * AFFECTOR_OFFSET));
            affectorScaleFrom = Vector3.one;
            // Example: if the button's up points along the affector's local y, this gives
            // (0,0.3,0), and after Abs and subtracting from one the target is (1,0.7,1). Abs is
            // needed because the direction can be negative, for example (0,-0.3,0) for an
            // upside-down button.
            affectorScaleTo = affector._transform.InverseTransformDirection(_transform.up) * (1f - CAPTURE_SCALE);
            affectorScaleTo.x = Mathf.Abs(affectorScaleTo.x);
            affectorScaleTo.y = Mathf.Abs(affectorScaleTo.y);
            affectorScaleTo.z = Mathf.Abs(affectorScaleTo.z);
            affectorScaleTo = Vector3.one - (affectorScaleTo);
        }

        private void Affector_Capture_Lerp(float pRatio)
        {
            // Recomputed every frame, so the squash axis follows any rotation of the affector
            // while the tween runs.
            affectorScaleTo = affector._transform.InverseTransformDirection(_transform.up) * (1f - CAPTURE_SCALE);
            affectorScaleTo.x = Mathf.Abs(affectorScaleTo.x);
            affectorScaleTo.y = Mathf.Abs(affectorScaleTo.y);
            affectorScaleTo.z = Mathf.Abs(affectorScaleTo.z);
            affectorScaleTo = Vector3.one - (affectorScaleTo);

            float _scale = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.ElasticOut);
            affector._transform.localScale = affectorScaleFrom + ((affectorScaleTo - affectorScaleFrom) * _scale);

            // The lerp starts from the current position each frame, not from a fixed start, so the
            // object closes in on the target and reaches it exactly at ratio 1.
            affector._transform.position = Vector3.Lerp(affector._transform.position, affectorPositionTo, pRatio);
        }

        /// <summary>
        /// Instant capture used after undo and flip: it rebuilds the capture targets, applies the
        /// final pose and sets Captured directly. It does not go through Event_Affector_Captured,
        /// so the __captured listeners are not called again.
        /// </summary>
        private void Affector_Captured()
        {
            Affector_Capture();
            Affector_Capture_Lerp(1f);

            affector.SetPosition(_transform.position);
            affector.Set(TriggerAffector.State.Captured);
        }

        /// <summary>
        /// Only the scale is tweened back to one, starting from the current scale. A release that
        /// comes in the middle of a capture therefore starts from a partial squash.
        /// </summary>
        public override void Affector_Release()
        {
            affector.Set(TriggerAffector.State.Releasing);

            affectorTime = 0f;
            affectorTimeTotal = RELEASE_TIME;

            affectorScaleFrom = affector._transform.localScale;
            affectorScaleTo = Vector3.one;
        }

        private void Affector_Release_Lerp(float pRatio)
        {
            float _scale = TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.ElasticOut);
            affector._transform.localScale = affectorScaleFrom + ((affectorScaleTo - affectorScaleFrom) * _scale);
        }

        /// <summary>
        /// Instant release: it resets the state and scale but does not touch occupied or the
        /// affector field.
        /// </summary>
        private void Affector_Released(TriggerAffector pAffector)
        {
            pAffector.Set(TriggerAffector.State.Released);
            pAffector._transform.localScale = Vector3.one;
        }
        #endregion

        #region Event Methods

        protected override void Event_Flip_Complete(object pData)
        {
            base.Event_Flip_Complete(pData);

            affectorRefreshFlip = true;
            affectorRefreshFrame = 0;
        }


        protected override void Event_Level_Undo_Completed(object pData)
        {
            base.Event_Level_Undo_Completed(pData);

            affectorRefreshRewind = true;
            affectorRefreshFrame = 0;
        }

        protected override void Event_Level_Undo_Started(object pData)
        {
            base.Event_Level_Undo_Started(pData);

            // When an undo starts, any running tween is finished at once, so no half-done tween is
            // left while the undo runs.
            if (affector != null
            && affector.state == TriggerAffector.State.Capturing)
            {
                Affector_Captured();
            }

            // After Affector_Captured the state is Captured, so for the same affector this branch
            // does not run as well.
            if (affector != null
            && affector.state == TriggerAffector.State.Releasing)
            {
                Affector_Released(affector);
            }

            // Remembered for the undo refresh in Update.
            affectorPrevious = affector;
        }
        #endregion
    }
}
