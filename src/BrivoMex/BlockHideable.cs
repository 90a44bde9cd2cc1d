/*
 * A block that opens (shown) and closes (hidden) through a four-state machine. It drives a legacy
 * Animation clip, tweeners found by the same names, or both. Open and Close first call Resolve to
 * snap back any half-finished transition. They then start the new transition only from an allowed
 * state, or when forced. The tweeners' completion events set Open or Closed, and a finished close
 * hides the renderer and deactivates the grid object. Start applies the serialized state through
 * SetState, so Awake must already have cached the renderer and tweeners.
 */
using UnityEngine;

namespace BrivoMex
{
	public class BlockHideable : Block
	{
		public enum State { Opening, Open, Closing, Closed }
		public string animationOpen = null;
		public string animationClose = null;

		// Cached
		HistoryTarget_Hideable history	= null;
		Renderer renderer				= null;
		Animation animation				= null;
		
		Tweener tweenerOpen				= null;
		Tweener tweenerClose			= null;

		// Globals
		public State state			= State.Open;

		//_________________________________
		
		public override void Awake ()
		{
			base.Awake ();

			history = gameObject.AddComponent<HistoryTarget_Hideable>();

			// The asset's own Renderer is preferred, else the first one found below it. Hide and
			// Show both dereference it, so the asset needs a renderer somewhere in its hierarchy.
			renderer = asset.GetComponent<Renderer>();
			
			if (renderer == null)
			{
				renderer = asset.GetComponentInChildren<Renderer>();
			}

			animation = GetComponent<Animation>();

			// When a tweener is found, its completion event is what moves the state out of Opening
			// or Closing.
			tweenerOpen = TweenHelper.FindFromName(gameObject, animationOpen);

			if (tweenerOpen)
			{
				tweenerOpen.__completed += Event_Opened;
			}

			tweenerClose = TweenHelper.FindFromName(gameObject, animationClose);

			if (tweenerClose)
			{
				tweenerClose.__completed += Event_Closed;
			}
		}
		
		public override void Start ()
		{
			base.Start ();
			SetState(state);
		}

		void OnDestroy()
		{
			
		}
		
		public virtual void Open(bool pForce = false)
		{	
			Resolve();

			// pForce lets SetState replay a transition even when the state already matches. For
			// example, SetState(Opening) stores Opening and then calls Open(true).
			if (state == State.Closing || state == State.Closed || pForce)
			{
				// Showing first keeps the renderer visible and the grid active for the whole
				// opening.
				Show();

				state = State.Opening;

				if (animation != null)
				{
					animation.Play(animationOpen);
					// Sample applies the clip's current pose at once, instead of waiting for the
					// next animation update.
					animation.Sample();
				}

				if (tweenerOpen)
				{
					tweenerOpen.Play();
				}
			}
		}

		public virtual void Close(bool pForce = false)
		{	
			Resolve();
			
			if (state == State.Open || state == State.Opening || pForce)
			{	
				// Unlike Open, nothing is hidden yet; Event_Closed hides the block when the close
				// tweener finishes.
				state = State.Closing;
				
				if (animation != null)
				{
					animation.Play(animationClose);
					animation.Sample();
				}

				if (tweenerClose)
				{
					tweenerClose.Play();
				}
			}
		}

		public virtual void Toggle()
		{	
			// Opening counts as open, so a toggle during an opening starts a close; Closing and
			// Closed both lead to Open.
			if (state == State.Open || state == State.Opening)
			{
				Close();
			}
			else
			{
				Open();
			}
		}

		public virtual void Hide()
		{
			if (animation != null)
			{
				UnityHelper.Animation_SampleAt(0, animationOpen, animation);
				animation.Stop();
			}

			if (tweenerClose)
			{
				tweenerClose.Stop();
			}

			if (tweenerOpen)
			{
				// The open tweener is put back at its start, so the next Open plays it from the
				// beginning.
				tweenerOpen.Lerp(0);
				tweenerOpen.Stop();
			}
			
			// A hidden block also drops out of the grid; Show turns it back on.
			grid.active = false;
			renderer.enabled = false;
		}

		public virtual void Show()
		{	
			renderer.enabled = true;

			if (animation != null)
			{
				UnityHelper.Animation_SampleAt(0, animationClose, animation);
				animation.Stop();
			}

			if (tweenerOpen)
			{
				tweenerOpen.Stop();
			}

			if (tweenerClose)
			{
				tweenerClose.Lerp(0);
				tweenerClose.Stop();
			}

			grid.active = true;
		}

		public void SetState(State pState)
		{
			// The state is stored before the switch, and each case forces the matching action so
			// that the visuals follow the stored state even when it did not change.
			state = pState;

			switch (pState)
			{
				case State.Closing: Close(true); break;
				case State.Opening: Open(true); break;
				case State.Closed: Hide(); break;
				case State.Open: Show(); break;
			}
		}

		/// <summary>
		/// Uses the state only as it is before Open or Close changes it. Opening snaps to the
		/// hidden look and Closing to the shown look, so the new transition starts from a settled
		/// pose.
		/// </summary>
		void Resolve()
		{
			if (state == State.Opening)
			{	
				Hide();
			}

			if (state == State.Closing)
			{
				Show();
			}
		}
	
		public virtual void Event_Opened()
		{
			state = State.Open;
		}

		public virtual void Event_Closed()
		{
			state = State.Closed;
			// A closed block is hidden only once the close transition has finished.
			Hide();	
		}
	}
}
