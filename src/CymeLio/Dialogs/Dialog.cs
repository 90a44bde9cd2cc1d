/*
 * Provides a MonoBehaviour base for a dialog run by a DialogManager that Init supplies. Open shows
 * the object and plays an opening tween or Animation clip. Opened notifies the manager, the
 * inspector events and one-shot listeners, and then lets subclasses enable their input. Close
 * plays a closing tween or clip, or calls Closed at once when neither can play. Closed notifies
 * the same listeners and then Dispose destroys the object, either at once or after a short wait.
 * With ignoreTimeScale set, the dialog subscribes to Global's update and advances its current clip
 * by unscaled time.
 */
using UnityEngine;

namespace CymeLio.Dialogs
{
    public class Dialog : MonoBehaviour
    {

        public event System.Action __closed;
        public event System.Action __opened;

        protected DialogManager manager;

        public string uid = string.Empty;
        public bool blocker = true;
        public bool overlay = true;
        public bool pause = true;
        public bool ignoreTimeScale;
        /// <summary>
        /// When false, Dispose destroys the object through a 0.1 second Global wait instead of at
        /// once.
        /// </summary>
        public bool destroyImmediate = true;
        protected bool active = true;

        public Range depth;
        public DialogAnimations animations;
        public DialogEvents events;
        protected Animation _stateAnimation;
        /// <summary>
        /// The clip that Event_ManualUpdate advances; it is null whenever there is nothing to
        /// drive.
        /// </summary>
        private string _stateAnimationClip;
        [HideInInspector]
        public bool resourceAsset; // This is used to define if we need to release the asset, if it had been loaded via resource

        public enum State { Closed, Opening, Open, Closing };

        //--------------------------------------
        // INIT
        //--------------------------------------

        public virtual void Init(DialogManager pManager)
        {
            manager = pManager;
        }

        /// <summary>
        /// Events_Set runs here, so the value ignoreTimeScale has at Awake decides whether the
        /// dialog subscribes to Global's update. Sampling the open clip at time 0 puts the dialog
        /// in its starting pose before the first Open.
        /// </summary>
        protected virtual void Awake()
        {

            Events_Set();

            // Animation
            _stateAnimation = GetComponent<Animation>();
            if (_stateAnimation == null)
            {
                Debug.LogWarning("Dialog : Dialog system does not appear to have the needed animation items");
            }
            else if (animations.open != null && animations.open.Length > 0)
            {
                UnityHelper.Animation_SampleAt(0, animations.open, _stateAnimation);
            }
        }

        protected virtual void OnDestroy()
        {
			if (ignoreTimeScale)
			{
				// A dialog destroyed without Close, e.g. with its scene, still leaves Global's update.
				Global.instance.__update -= Event_ManualUpdate;
			}

			// Once the resource-loaded instance is gone, unloading unused assets lets its source
			// asset be released.
			if(resourceAsset)
			{
				Resources.UnloadUnusedAssets();
			}
        }

        /// <summary>
        /// Removes the update subscription and subclass hooks before destruction. In the delayed
        /// branch the callback checks the Unity object first, since the dialog may already be
        /// destroyed when the wait ends.
        /// </summary>
        public virtual void Dispose()
        {
			if (ignoreTimeScale)
			{
				Global.instance.__update -= Event_ManualUpdate;
			}

			Events_Clear();

			if (destroyImmediate)
            {
                Destroy(gameObject);
			}
			else
			{
				Global.WaitItem wait = Global.instance.Wait(0.1f, () =>
				{
					if (this)
					{
						Destroy(gameObject);
					}
				}, true);
				wait.scope = (manager.global) ? Global.Scope.Global : Global.Scope.Scene;
			}
        }



        //--------------------------------------
        // LIFECYCLE
        //--------------------------------------

        public virtual void Open()
        {
            // Clearing the clip stops Event_ManualUpdate from driving a clip left over from an
            // earlier open or close.
            _stateAnimationClip = null;
            Show();
            events.open.Call();

            // Tween
            Tweener tween = TweenHelper.FindFromName(gameObject, animations.open);
            // The order is a tween if there is one, then an Animation clip, and otherwise Opened
            // at once. When a clip does play, Open leaves the Opened call to a later Event_Opened.
            if (tween != null)
            {
                tween.__completed += Event_Opened;
                tween.Play();
            }
            else if (GetComponent<Animation>() != null)
            {
                if (animations.open != null && animations.open.Length > 0)
                {
                    _stateAnimationClip = animations.open;

                    // Animate
                    bool animated = _stateAnimation.Play(_stateAnimationClip);
                    // Sampling applies the clip's first pose at once rather than waiting for the
                    // next animation update.
                    _stateAnimation.Sample();

                    // Call Opened Immediate
                    if (!animated)
                    {
                        Opened();
                    }
                }
                else
                {
                    Opened();
                }
            }
            else if (_stateAnimation == null && tween == null)
            {
                Opened();
            }
        }

        public virtual void Close()
        {
            // The Unity object check skips the whole close for a dialog that is already destroyed.
            if (this)
            {
                _stateAnimationClip = null;

                // Cleanup
                Events_Clear();

                // Events
                events.close.Call();

                // Tween
                Tweener tween = TweenHelper.FindFromName(gameObject, animations.close);
                if (tween != null)
                {
                    tween.__completed += Event_Closed;
                    tween.Play();
                }
                else
                {
                    _stateAnimationClip = animations.close;
                }

                // Close Immediate (If other animation fails ex: animation component is set in the inspector but no animation)
                if (tween == null)
                {
                    // Closed runs at once when there is no Animation component, the close name is
                    // empty, or Play finds no clip of that name.
                    if (_stateAnimation == null || animations.close.Length == 0 || !_stateAnimation.Play(animations.close))
                    {
                        Closed();
                    }
                }
            }
        }

        public virtual void Activate()
        {
            // Tween
            Tweener tween = TweenHelper.FindFromName(gameObject, animations.activate);
            if (tween != null)
            {
                tween.Play();
            }
            else if (GetComponent<Animation>() != null && animations.activate != null && animations.activate.Length > 0)
            {
                GetComponent<Animation>().Play(animations.activate);
            }
        }

        public virtual void Deactivate()
        {
            // Tween
            Tweener tween = TweenHelper.FindFromName(gameObject, animations.deactivate);
            if (tween != null)
            {
                tween.Play();
            }
            else if (GetComponent<Animation>() != null && animations.deactivate != null && animations.deactivate.Length > 0)
            {
                GetComponent<Animation>().Play(animations.deactivate);
            }
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        [HideInInspector]
        public virtual void Opened()
        {
            // The manager is told first, then the inspector events fire, then the one-shot
            // __opened listeners, which are cleared so each fires only once. Events_SetOnOpened
            // comes last, so subclass hooks only go live once the dialog is fully open.
            manager.OnOpened(this);
            events.opened.Call();

            if (__opened != null)
            {
                __opened();
                __opened = null;
            }

            // After callback set
            Events_SetOnOpened();
        }

        [HideInInspector]
        public virtual void Closed()
        {
            // Dispose at the end destroys the dialog, so Closed is the last step of its lifecycle.
            manager.OnClosed(this);
            events.closed.Call();

            if (__closed != null)
            {
                __closed();
                __closed = null;
            }

            // Auto dispose
            Dispose();
        }

        protected virtual void Events_Set()
        {

            if (ignoreTimeScale)
            {
                Global.instance.__update += Event_ManualUpdate;
            }
        }

        protected virtual void Events_SetOnOpened()
        {
        }

        protected virtual void Events_Clear()
        {
        }

        /// <summary>
        /// Replaces every existing close listener with the single given one.
        /// </summary>
        public void Events_Closed_ClearSet(System.Action pEvent)
        {
            __closed = null;
            __closed += pEvent;
        }

        public void Events_Opened_ClearSet(System.Action pEvent)
        {
            __opened = null;
            __opened += pEvent;
        }

        public virtual void Event_Opened()
        {
            Opened();
        }

        public virtual void Event_Closed()
        {
            Closed();
        }

        protected virtual void Event_ManualUpdate()
        {
            // Only runs when timeScale is not 1, since at 1 the Animation advances on its own. For
            // example, with time 0.48 and an unscaled delta of 0.05, the window is 0.48 to 0.53,
            // and an event at 0.5 is sent by name with its string parameter.
            if (Time.timeScale != 1 && ignoreTimeScale && _stateAnimation != null && _stateAnimation.isPlaying && _stateAnimationClip != null)
            {
                // Update Animation
                float lTime = _stateAnimation[_stateAnimationClip].time;
                float lTimeTo = lTime + Time.unscaledDeltaTime;
                _stateAnimation[_stateAnimationClip].time = lTimeTo;

                // Capture Events since last frame
                for (int i = 0; i < _stateAnimation[_stateAnimationClip].clip.events.Length; i++)
                {
                    AnimationEvent lEvent = _stateAnimation[_stateAnimationClip].clip.events[i];
                    if (lEvent.time >= lTime && lEvent.time <= lTimeTo)
                    {
                        SendMessage(lEvent.functionName, lEvent.stringParameter);
                    }
                }

                // Stop When Animation Completes
                if (lTimeTo >= _stateAnimation[_stateAnimationClip].length)
                {
                    _stateAnimationClip = null;
                    _stateAnimation.Stop();
                }
            }
        }
    }
}
