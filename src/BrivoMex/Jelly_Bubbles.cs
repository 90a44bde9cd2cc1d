using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Bubbles' special makes it float: it rises against gravity until something stops it, rests
	/// there, and rises again whenever the cell above comes free. A second special lets it fall.
	/// </summary>
	public class Jelly_Bubbles : Jelly
	{
		public const float FLOAT_SPEED = 1f;
		public const float FLOAT_ACCELERATION = 3f;
		public const float FLOAT_SPEED_MAX = 6f;

		private bool floating;
		// The rising speed; 0 while resting under something.
		private float floatSpeed;
		private Vector3 _topMost = new Vector3();

		public override bool busy
		{
			get
			{
				return base.busy || floatSpeed > 0f;
			}
		}

		public override void Awake()
		{
			base.Awake();
			gameObject.AddComponent<HistoryTarget_JellyBubbles>();
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();
			Float_Update();
		}

		public override void Special()
		{
			if(!busy)
			{
				base.Special();
				Float_Set(!floating);
			}
		}

		private void Float_Set(bool pFloating)
		{
			floating = pFloating;
			floatSpeed = 0f;
			// A floating jelly never starts a fall; once it stops floating, SlowUpdate lets it fall.
			fallable = !floating;
		}

		private void Float_Update()
		{
			if(floating && !moving)
			{
				Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
				Vector3 up = orientation.down * -1f;

				if(floatSpeed == 0f)
				{
					if(PlayGlobal.level.grid.At(position.x + up.x, position.y + up.y, position.z + up.z, grid) == null)
					{
						// A rise is a fall against gravity: triggers check every frame meanwhile.
						floatSpeed = FLOAT_SPEED;
						eventFallStart.Call(this);
					}
				}
				else
				{
					// The mirror of Fall_Update: speed grows to its cap, and the leading edge,
					// rounded against the down direction, finds the cell being entered.
					floatSpeed = Mathf.Min(floatSpeed + FLOAT_ACCELERATION * Time.fixedDeltaTime, FLOAT_SPEED_MAX);
					position += up * floatSpeed * Time.fixedDeltaTime;

					_topMost = position;
					_topMost[orientation.downIndex] = orientation.downValue > 0 ? Mathf.Floor(_topMost[orientation.downIndex]) : Mathf.Ceil(_topMost[orientation.downIndex]);
					GridObject ceiling = PlayGlobal.level.grid.At(Mathf.Round(_topMost.x), Mathf.Round(_topMost.y), Mathf.Round(_topMost.z), grid);

					if(ceiling != null)
					{
						// Rest one cell below the ceiling.
						position.x = Mathf.Round(_topMost.x) + Mathf.Round(orientation.down.x);
						position.y = Mathf.Round(_topMost.y) + Mathf.Round(orientation.down.y);
						position.z = Mathf.Round(_topMost.z) + Mathf.Round(orientation.down.z);
						floatSpeed = 0f;
						eventFallComplete.Call();
						corners.WobbleTop(up, new Range(4f, 8f));
					}
					else if(Mathf.Abs(position[orientation.downIndex]) > FALL_LIMIT)
					{
						// Floated out of the level.
						Die();
					}

					transform.position = position;
				}
			}
		}

		public void History_Get(ref HistoryItem_JellyBubbles oItem)
		{
			oItem.floating = floating;
			oItem.floatSpeed = floatSpeed;
		}

		public void History_Set(HistoryItem_JellyBubbles oItem)
		{
			Float_Set(oItem.floating);
			floatSpeed = oItem.floatSpeed;
		}
	}
}
