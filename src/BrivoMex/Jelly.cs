/*
 * Drives one grid-based jelly character: swipes are mapped to a level axis, the jelly rolls one
 * cell at a time (pushing a movable object or stepping up one cell when allowed), and it falls
 * under gravity until it lands on a grid cell or passes a coordinate limit. Touch_Swipe feeds
 * Move, which validates through Move_Check. Update animates the roll until Move_Stop, and
 * Event_Move_Complete then starts a fall if nothing is below and runs callbacks queued by
 * DoWhenDone. Falling is stepped in FixedUpdate, and SlowUpdate starts it. Move and Special
 * capture history first so that History_Set can restore home, dead, position, rotation and ferry
 * state on undo. Awake must run before any event, since it caches the grid object, affector and
 * brain transform that every other method uses.
 */
using UnityEngine;
using System.Collections.Generic;
using BrivoMex.Data;

namespace BrivoMex
{
[RequireComponent(typeof(TriggerAffector))]
public class Jelly : Base3D
{
	/// <summary>
	/// Peak local scale of the brain during a pulse; Pulse_Interpolate blends between Vector3.one
	/// and this.
	/// </summary>
	public static readonly Vector3 PULSE_SCALE = new Vector3(1.2f, 1.2f, 1.2f);
	/// <summary>
	/// Fall_Update compares this with the absolute coordinate on the down axis, not with the
	/// distance fallen from fallfrom.
	/// </summary>
	public const float FALL_LIMIT = 20f;
	/// <summary>
	/// Period in seconds of one glow cycle in Special_Update.
	/// </summary>
	public const float SPECIAL_TIME = 1f;
	/// <summary>
	/// Period in seconds of one brain pulse cycle.
	/// </summary>
	public const float PULSE_TIME = 1f;

	/// <summary>
	/// The order must match TYPE_CLASS, because the type property converts an array index into this
	/// enum.
	/// </summary>
	public enum Type { Bianca, Bloat, Brain, Brawn, Bubbles, Brute };
	public enum EmoteState : int { Idle, Fall };

    /// <summary>
    /// Index i holds the subclass for Type value i; reordering either list changes what type
    /// returns and which data Awake loads.
    /// </summary>
    public static readonly System.Type[] TYPE_CLASS = new System.Type[]{typeof(Jelly_Bianca), typeof(Jelly_Bloat), typeof(Jelly_Brain), typeof(Jelly_Brawn), typeof(Jelly_Bubbles), typeof(Jelly_Brute)};

	public GameObject assetJelly;
	public GameObject assetBrain;
	public GameObject assetBrainBrain;
	public ParticleSystem particlesSelect;
	public GameObject particlesSplat;
	public GameObject sourceFallArrow;

	[Header("Special")]
	public Color specialGlowColor;
	public ParticleSystem specialParticles;

    [Header("Movement Curves")]
	public AnimationCurve moveCurve;
	public AnimationCurve moveCurveY;
	public AnimationCurve moveCurveBob;

	public Animator localAnimator;

	[HideInInspector]
	public DataJelly data;
	[HideInInspector]
	public Vector3 velocity = new Vector3();
	[HideInInspector]
	public GridObject grid;
	[HideInInspector]
	public Orientation orientation = new Orientation();
	[HideInInspector]
	public bool home;
	[HideInInspector]
	public bool dead;
	[HideInInspector]
	public Material materialJelly;

    /// <summary>
    /// While true, SlowUpdate keeps re-aiming the brain from the camera's position.
    /// </summary>
    private bool lookAtPlayer;
	/// <summary>
	/// Current brain rotation; FixedUpdate eases it toward lookAtRotationTarget.
	/// </summary>
	private Quaternion lookAtRotation = Quaternion.identity;
	private Quaternion lookAtRotationTarget = Quaternion.identity;

	[HideInInspector]
	public bool moving;
	/// <summary>
	/// Component index (into a Vector3) of the axis being rolled along.
	/// </summary>
	private int moveAxis;
	/// <summary>
	/// Signed step along moveAxis; Move adds it to the target coordinate.
	/// </summary>
	private int moveDir;
	private float moveTime;
	/// <summary>
	/// Duration of one roll in seconds; Move_Update ends the move once moveTime reaches it.
	/// </summary>
	public float moveTimeTotal = .25f;
	private Vector3 moveTo = new Vector3();
	private Vector3 moveFrom = new Vector3();
	private Quaternion moveRotationFrom = new Quaternion();
	private Interactable moveCheckInteractable;
	private List<GridObject> moveCheckExceptions = new List<GridObject>();
	/// <summary>
	/// Reused buffer that the grid collision queries in Move_Check fill.
	/// </summary>
	private List<GridObject> moveCheckIntersections = new List<GridObject>();
	/// <summary>
	/// Set by Move_Check when the roll shoves an Interactable; Move_Interpolate then drags
	/// pushObject along, and Event_Move_Complete clears both.
	/// </summary>
	protected bool pushing;
	protected Interactable pushObject;

	[HideInInspector]
	public bool falling;
	[HideInInspector]
	public bool fallable = true;
	[HideInInspector]
	public Vector3 fallfrom = new Vector3();

	private bool pulsing;
	private float pulseTime;
	private Vector3 pulseScale;

	/// <summary>
	/// Added along the down vector each fixed step; a fall starts at speed 6, so after one second
	/// it reaches 12.
	/// </summary>
	private float gravity = 6f;
	private float maxVelocity = 1000f;

	/// <summary>
	/// While set, Passenger_Update pins the jelly to passengerFerry plus passengerOffset, and both
	/// Move and Fall refuse to start.
	/// </summary>
	private bool passenger;
	private Transform passengerFerry;
	private Vector3 passengerOffset;

	public JellyCorners corners;
	protected PlayUISpeech speech;
	private Transform brainTransform;
	private TriggerAffector affector;
	private AudioDropbag audioSquish;
	private AudioPlayerClip audioFall;
	/// <summary>
	/// FallArrow_SetAll shows all four arrows; FallArrow_Set shows only the first.
	/// </summary>
	private FallArrow[] fallArrows = new FallArrow[4];
	private bool specialActive;
	private float specialTime;
	private Material specialMaterial;
	/// <summary>
	/// Material colour read in Awake; the glow blends away from it, and Special_Glow restores it.
	/// </summary>
	private Color specialGlowBaseColor;

	/// <summary>
	/// Scratch vector for the probe cell that Fall_Update tests.
	/// </summary>
	private Vector3 _bottomMost = new Vector3();

	/// <summary>
	/// One-shot callbacks queued by DoWhenDone; each one runs once and is then cleared.
	/// </summary>
	protected event System.Action __moved;
	protected event System.Action __fell;

	protected EventObject eventMoveStart;
	protected EventObject eventMoveComplete;
	protected EventObject eventFallStart;
	protected EventObject eventFallComplete;
	protected EventObject eventSpecial;
	protected EventObject eventSelected;

	/// <summary>
	/// True while rolling, falling or captured by the affector; subclasses may widen this.
	/// </summary>
	public virtual bool busy
	{
		get
		{
			return (moving || falling || affector.state == TriggerAffector.State.Capturing);
		}
	}

    /// <summary>
    /// Linear search on the exact runtime type, so a class not listed in TYPE_CLASS (including
    /// plain Jelly) reports Bianca.
    /// </summary>
    public Type type
    {
        get
        {
            Type type = Type.Bianca;
            for (int i = 0; i < TYPE_CLASS.Length; ++i)
            {
                if(GetType() == TYPE_CLASS[i])
                {
                    type = (Type)i;
                    break;
                }
            }
            return type;
        }
    }

    /// <summary>
    /// base.Awake runs first. Later steps rely on the cached grid, affector and brain transform,
    /// and Events_Set comes last so no listener fires before setup finishes.
    /// </summary>
    public virtual void Awake()
	{
		base.Awake();

		gameObject.AddComponent<HistoryTarget_Jelly>();

		if (GlobalReference.initialized)
		{
			data = GlobalReference.data.jellies.FromType(type);
		}

		grid = GetComponent<GridObject>();
		affector = GetComponent<TriggerAffector>();

		// Seeds the logical position, scale and rotation from the transform; movement and falling
		// update these fields and write them back to the transform.
		position = transform.position;
		scale = transform.localScale;
		rotation = transform.rotation;

		brainTransform = assetBrain.transform;

		// specialMaterial is only set here, so Special_Glow and Special_Lerp need assetBrainBrain
		// to be assigned.
		if(assetBrainBrain)
		{
			specialMaterial = assetBrainBrain.GetComponent<Renderer>().material;
			specialGlowBaseColor = specialMaterial.color;
		}

		corners = new JellyCorners(this);

		// Renderer.material gives this renderer its own material instance, so changes affect only
		// this jelly.
		materialJelly = assetJelly.GetComponentInChildren<SkinnedMeshRenderer>().material;

		FallArrow_Init();
		Events_Set();
	}


	public virtual void Start()
	{
		Emote_Set(EmoteState.Idle);
		LookAt_Reset();
	}

	/// <summary>
	/// Rolling, pulsing, glow, ferry riding and corner processing are all frozen outside the Play
	/// state.
	/// </summary>
	protected virtual void Update()
	{
		if (PlayGlobal.level.state == PlayLevel.State.Play)
		{
			Move_Update();
			Pulse_Update();
			Special_Update();
			Passenger_Update();
			corners.Process();
		}
	}

	protected virtual void FixedUpdate()
	{
		if (PlayGlobal.level.state == PlayLevel.State.Play)
		{
			// A fixed 0.2 blend per physics step eases the rotation exponentially toward the
			// target.
			lookAtRotation = Quaternion.Lerp(lookAtRotation, lookAtRotationTarget, 0.2f);
			brainTransform.rotation = lookAtRotation;
		}

		// Runs outside the Play check, so an active fall keeps advancing in any level state.
		Fall_Update();
	}

	/// <summary>
	/// Starts a fall whenever no grid cell lies directly below along the active down vector.
	/// </summary>
	public virtual void SlowUpdate()
	{
		if (Fall_CheckIfCan())
		{
			Fall();
		}

		LookAt_Player_Update();
	}

	protected virtual void OnDestroy()
	{
		Events_Clear();
	}

	//-------------------------------------
	//GLOBAL STATES

	public void Home()
	{
		// Stops all motion flags before hiding, so no half-finished roll or fall resumes when
		// HomeUndo reactivates the object.
		Interrupt();

		home = true;
		gameObject.SetActive(false);
		grid.active = false;

		PlayGlobal.game.Input_Flush();
		PlayGlobal.level.jellies.Event_Jelly_Home(this);
	}

	/// <summary>
	/// Reverses Home in the opposite order; only History_Set calls it.
	/// </summary>
	private void HomeUndo()
	{
		home = false;
		grid.active = true;
		gameObject.SetActive(true);

		PlayGlobal.level.jellies.Event_Jelly_HomeUndo(this);
	}

    public virtual void Die()
    {
        // Outside the Play state, a call does nothing.
        if (PlayGlobal.level.state == PlayLevel.State.Play)
        {
            PlayGlobal.audio.PlayClip("SQUISH DEATH", "SFX");


            Interrupt();

            Emote_Set(EmoteState.Idle);

            dead = true;
            gameObject.SetActive(false);
            grid.active = false;

            Handheld.Vibrate();

            PlayGlobal.camera.Splat(this);

            PlayGlobal.level.Failed();

        }

    }

	/// <summary>
	/// Only reverses the visibility and grid flags; History_Set restores position and rotation
	/// right after, because dead is then false.
	/// </summary>
	private void DieUndo()
	{
		dead = false;
		grid.active = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// A callback queued during a roll runs at the end of Event_Move_Complete, even if that method
	/// has just started a fall; one queued while falling waits for Event_Fall_Complete.
	/// </summary>
	public void DoWhenDone(System.Action pAction, bool pIncludeFalling = true)
	{
		if(moving)
			this.__moved += pAction;
		else if(falling && pIncludeFalling)
			this.__fell += pAction;
		else
			pAction();
	}

	public void Select()
	{
		// A bloated Bloat skips the top wobble; every other jelly wobbles on selection.
		Jelly_Bloat bloat = this as Jelly_Bloat;

		if(bloat == null || (bloat != null && !bloat.bloated))
		{
			corners.WobbleTop(PlayGlobal.level.orientation.down, new Range(1f, 3f));
		}

		particlesSelect.Play ();
		Pulse ();
		eventSelected.Call(this);
	}

	/// <summary>
	/// Clears state flags only; no completion event fires, and queued __moved or __fell callbacks
	/// stay queued.
	/// </summary>
	protected void Interrupt()
	{
		moving = false;
		falling = false;
		pulsing = false;
		passenger = false;
	}

	/// <summary>
	/// True when the jelly is neither above a fatal drop nor in the path of a movable block at its
	/// current logical position.
	/// </summary>
	public bool Safe()
	{
		bool safe = true;

		safe = !Fall_ToDeath();

		if(safe)
		{
			safe = !PlayGlobal.level.blocks.Movable_InPath(this.position);
		}

		return safe;
	}

	//GLOBAL STATES
	//-------------------------------------
	//SPECIAL STATE

	public virtual void Special()
	{
		// History is captured before the event, so whatever listeners or overrides change can be
		// undone.
		PlayGlobal.history.Capture();
		eventSpecial.Call(this);
    }

	/// <summary>
	/// Resets the colour and the cycle timer so each activation or deactivation starts from the
	/// base colour.
	/// </summary>
	protected void Special_Glow(bool pActive)
	{
		specialActive = pActive;
		specialMaterial.color = specialGlowBaseColor;
		specialTime = 0f;

		if(pActive)
		{
			specialParticles.Play();
		}
		else
		{
			specialParticles.Stop();
		}
	}

	protected void Special_Update()
	{
		if(specialActive)
		{
			specialTime += Time.deltaTime;
			// The time wraps every SPECIAL_TIME. Combined with the sine below, the glow rises from
			// the base colour to the full glow colour and back once per second.
			specialTime %= SPECIAL_TIME;
			Special_Lerp(specialTime / SPECIAL_TIME);
		}
	}

	/// <summary>
	/// sin(r·π) gives 0 at r = 0, 1 at r = 0.5 and 0 at r = 1, so the colour peaks at the glow
	/// colour mid-cycle.
	/// </summary>
	protected void Special_Lerp(float pRatio)
	{
		float ratio = Mathf.Sin(pRatio * Mathf.PI);

		specialMaterial.color = Color.Lerp(specialGlowBaseColor, specialGlowColor, ratio);
	}

	//SPECIAL STATE
	//-------------------------------------
	//LOOK AT

	protected void LookAt_Set(Vector3 pDirection)
	{
		Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
		// The look-up direction is the opposite of down, so the brain stays upright relative to
		// the active gravity.
		lookAtRotationTarget = Quaternion.LookRotation(pDirection, orientation.down * -1f);
	}

	public void LookAt_Reset()
	{
		lookAtPlayer = false;
		Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
		// The forward axis is negated while the camera is flipped, so the idle facing follows the
		// camera side.
		lookAtRotationTarget = Quaternion.LookRotation(orientation.forward * (PlayGlobal.camera.flipped ? -1f : 1f), orientation.down * -1f);
	}

	public void LookAt_Player()
	{
		lookAtPlayer = true;
	}

	private void LookAt_Player_Update()
	{
		if(lookAtPlayer)
		{
			Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
			// After negation, the brain's forward axis points along the line from the camera
			// toward the jelly.
			Vector3 direction = PlayGlobal.camera.transform.position - _transform.position;
			direction *= -1f;
			direction.Normalize();
			lookAtRotationTarget = Quaternion.LookRotation(direction, orientation.down * -1f);
		}
	}

	//LOOK AT
	//-------------------------------------
	//EMOTE

	protected virtual void Emote_Set(EmoteState pState)
	{
		// The enum's integer value drives the Animator parameter "STATE".
		localAnimator.SetInteger("STATE", (int)pState);
	}

	//EMOTE
	//-------------------------------------
	//AUDIO

	private void Audio_Init()
	{
		// Called from Event_Loaded; Audio_Squish and Audio_Fell need these to be set first.
		audioSquish = PlayGlobal.audio.GetDropbag("SQUISH");
		audioFall = PlayGlobal.audio.GetClip("SQUISH FALL");
	}

	private void Audio_Squish()
	{
		PlayGlobal.audio.PlayClip(audioSquish.Get(), PlayGlobal.audio.sfx);
	}

	private void Audio_Fell()
	{
		// Speed 6 (the initial fall speed) gives 0, 7 gives 0.5, and 8 or more gives 1, scaled by
		// 0.8; very short falls land silently.
		float volume = Mathf.Clamp01((velocity.magnitude - 6f) / 2f);
		PlayGlobal.audio.PlayClip(audioFall, PlayGlobal.audio.sfx, volume * 0.8f);
	}

	//AUDIO
	//-------------------------------------
	//PULSE

	public void Pulse()
	{
		// Ratio 0 maps to a sine of 0, which is half of the blend, so the pulse starts at scale
		// 1.1 rather than 1.
		Pulse_Interpolate(0f);
		pulseTime = 0f;
		pulsing = true;
	}

	protected virtual void Pulse_Update()
	{
		if(pulsing)
		{
			pulseTime += Time.deltaTime;

			if(pulseTime >= PULSE_TIME)
			{
				// Wraps the timer so the pulse loops until Pulse_Stop or Interrupt.
				pulseTime %= PULSE_TIME;
			}

			Pulse_Interpolate(pulseTime / PULSE_TIME);
		}
	}

	protected virtual void Pulse_Interpolate(float pRatio)
	{
		// Maps one period onto 0..1: at r = 0.25 the sine is 1 (scale 1.2), and at r = 0.75 it is
		// -1 (scale 1).
		float ratio = (Mathf.Sin(pRatio * Mathf.PI * 2f) + 1f) * 0.5f;
		pulseScale = Vector3.Lerp (Vector3.one, PULSE_SCALE, ratio);
		brainTransform.localScale = pulseScale;
	}

	public void Pulse_Stop()
	{
		pulsing = false;
		// Restores the resting scale, because the loop can stop mid-pulse.
		brainTransform.localScale = Vector3.one;
	}

	//PULSE
	//-------------------------------------
	//MOVE

    public virtual void Move(int pAxis, int pDir)
    {

        // Refuses while already in motion, dead, riding, or while the affector is capturing or
        // releasing.
        if (!moving && !falling && !dead && !passenger && affector.state != TriggerAffector.State.Capturing && affector.state != TriggerAffector.State.Releasing)
        {
            moveAxis = pAxis;
            moveDir = pDir;
            moveFrom = position;
            moveTo = position;

            // The target is one cell along the axis; Move_Check may raise it by one cell or reject
            // it.
            moveTo[moveAxis] += pDir;

            if (Move_Check(data.canPush, moveDir, ref moveFrom, ref moveTo, ref pushing, ref pushObject))
            {
            
                eventMoveStart.Call(this);
                // History is captured only for accepted moves, before any state changes.
                PlayGlobal.history.Capture();
                moveRotationFrom = transform.rotation;

                if (pushObject != null && pushing)
                    pushObject.Pushing();

                // LookRotation normalizes its input; the direction is the reverse of travel.
                LookAt_Set((moveFrom - moveTo) * 1000f);

                moveTime = 0f;
                moving = true;                
            }
        }
    }

	/// <summary>
	/// Returns false when the move is blocked; it can also set the push outputs or lift pMoveTo one
	/// cell against down. A push needs data.canPush, ground at the target, the first intersecting
	/// object to be a moveable, non-falling, released Interactable resting on something, and a
	/// free, grounded cell beyond it. Otherwise, an occupied target becomes a step up if the cells
	/// above both the source and the target are empty. An empty target with no ground below it is
	/// rejected, so the jelly never rolls off an edge.
	/// </summary>
	protected virtual bool Move_Check(bool pPush, int pMoveDir, ref Vector3 pMoveFrom, ref Vector3 pMoveTo, ref bool pPushing, ref Interactable pPushObject)
	{
		bool valid = true;

		Vector3 moveDirection = pMoveTo - pMoveFrom;

		pPushing = false;
		moveCheckIntersections.Clear();

		bool collision = PlayGlobal.level.grid.Collision(pMoveTo, moveCheckExceptions, ref moveCheckIntersections);
		GridObject ground = PlayGlobal.level.grid.Ground(pMoveTo.x, pMoveTo.y, pMoveTo.z, PlayGlobal.level.orientation.downIndex, PlayGlobal.level.orientation.downValue);
		// Only the first intersecting object is considered for pushing or for the falling test.
		moveCheckInteractable = collision ? moveCheckIntersections[0].GetComponent<Interactable>() : null;

		//push jellies, moveables
		//interaction criteria
		if(pPush && ground != null && moveCheckInteractable != null &&
			moveCheckInteractable.moveable && !moveCheckInteractable.falling && moveCheckInteractable.affector.state == TriggerAffector.State.Released)
		{
			if(PlayGlobal.level.grid.At(
				moveCheckInteractable.position.x + PlayGlobal.level.orientation.down.x,
				moveCheckInteractable.position.y + PlayGlobal.level.orientation.down.y,
				moveCheckInteractable.position.z + PlayGlobal.level.orientation.down.z,
				moveCheckInteractable.grid
			) != null)
			{
				//check ramps
				GridObject ground2 = PlayGlobal.level.grid.Ground(
					pMoveTo.x + moveDirection.x,
					pMoveTo.y + moveDirection.y,
					pMoveTo.z + moveDirection.z,
					PlayGlobal.level.orientation.downIndex,
					PlayGlobal.level.orientation.downValue
				);

				// This call reuses moveCheckIntersections and overwrites the first query's
				// results; moveCheckInteractable was already taken from them.
				if(!PlayGlobal.level.grid.Collision(pMoveTo + moveDirection, moveCheckExceptions, ref moveCheckIntersections) && ground2 != null)
				{
					pPushing = true;
					pPushObject = moveCheckInteractable;
				}
				else
				{
					pPushing = false;
				}
			}
		}

		if(!pPushing)
		{
			//sloping to step up/down
			if(collision)
			{
				if(moveCheckInteractable == null || (moveCheckInteractable != null && !moveCheckInteractable.falling))
				{
					GridObject upBottom = PlayGlobal.level.grid.At(
						pMoveFrom.x + PlayGlobal.level.orientation.down.x * -1f,
						pMoveFrom.y + PlayGlobal.level.orientation.down.y * -1f,
						pMoveFrom.z + PlayGlobal.level.orientation.down.z * -1f,
						grid
					);
					GridObject upTop = PlayGlobal.level.grid.At(
						pMoveTo.x + PlayGlobal.level.orientation.down.x * -1f,
						pMoveTo.y + PlayGlobal.level.orientation.down.y * -1f,
						pMoveTo.z + PlayGlobal.level.orientation.down.z * -1f,
						grid
					);

					if(upBottom != null || upTop != null)
					{
						valid = false;
					}
					else
					{
						// With down (0,-1,0), a move from (0,0,0) blocked at (1,0,0), with (0,1,0)
						// and (1,1,0) both empty, becomes a move to (1,1,0).
						pMoveTo = pMoveTo + PlayGlobal.level.orientation.down * -1f;
					}
				}
				else
				{
					valid = false;
				}
			}
			else if(ground == null)
			{
				//falling
				valid = false;
			}
		}

		return valid;
	}

	protected virtual void Move_Update()
	{
		if(moving)
		{
			moveTime += Time.deltaTime;

			// Move_Stop applies ratio 1, so the final pose does not depend on where the last
			// frame's time fell.
			if(moveTime >= moveTimeTotal)
			{
				Move_Stop();
			}
			else
			{
				Move_Interpolate(moveTime / moveTimeTotal);
			}
		}
	}

	/// <summary>
	/// Rolls 90 degrees about the level's forward axis (sideways moves) or left axis (forward
	/// moves). The two horizontal coordinates follow moveCurve, the down coordinate follows
	/// moveCurveY, and a bob offset from moveCurveBob is added against down.
	/// </summary>
	protected virtual void Move_Interpolate(float pRatio)
	{
		int downIndex = PlayGlobal.level.orientation.downIndex;
		int leftIndex = PlayGlobal.level.orientation.leftIndex;
		int forwardIndex = PlayGlobal.level.orientation.forwardIndex;
		float ratioCurveX = moveCurve.Evaluate(pRatio);

		if(moveAxis == PlayGlobal.level.orientation.leftIndex)
		{
			rotation = Quaternion.AngleAxis(ratioCurveX * 90f * moveDir * PlayGlobal.level.orientation.leftValue, PlayGlobal.level.orientation.forward) * moveRotationFrom;
		}
		else
		{
			rotation = Quaternion.AngleAxis(ratioCurveX * -90f * moveDir, PlayGlobal.level.orientation.left) * moveRotationFrom;
		}

		position[leftIndex] = moveFrom[leftIndex] + (moveTo[leftIndex] - moveFrom[leftIndex]) * ratioCurveX;
		position[forwardIndex] = moveFrom[forwardIndex] + (moveTo[forwardIndex] - moveFrom[forwardIndex]) * ratioCurveX;
		position[downIndex] = moveFrom[downIndex] + (moveTo[downIndex] - moveFrom[downIndex]) * moveCurveY.Evaluate(pRatio);
		position[downIndex] += moveCurveBob.Evaluate(pRatio) * PlayGlobal.level.orientation.downValue * -1f;

		transform.position = position;
		transform.rotation = rotation;

		if(pushing)
		{
			// Keeps the pushed object exactly one step ahead of the jelly along the move axis.
			pushObject.position[moveAxis] = position[moveAxis] + moveDir;
			pushObject.SetPosition(pushObject.position);
		}
	}

	public void Move_Stop()
	{
		// Ends on the curves' final values before the completion logic runs.
		Move_Interpolate(1f);
		moving = false;
		Event_Move_Complete();
	}

	//MOVE
	//-------------------------------------
	//FALL

	public void Fall()
	{
		if(!moving && !falling && fallable && !passenger && affector.state != TriggerAffector.State.Capturing && affector.state != TriggerAffector.State.Releasing)
		{
			// In jellySpace levels, each jelly falls along its own orientation's down vector.
			Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
			fallfrom = transform.position;
			// The fall starts at speed 6 rather than from rest.
			velocity = orientation.down * 6f;
			falling = true;
			Emote_Set(EmoteState.Fall);
			eventFallStart.Call(this);
		}
	}

	public void Fall_Update()
	{
		if(falling)
		{
			Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
			velocity += gravity * orientation.down * Time.fixedDeltaTime;
			velocity = Vector3.ClampMagnitude(velocity, maxVelocity);
			position += velocity * Time.fixedDeltaTime;

			_bottomMost = position;
			// Rounds the down-axis coordinate toward down (Ceil when downValue is positive, Floor
			// otherwise). With down (0,-1,0), y falling from 2.9 to 1.9 probes y = 1, and a block
			// there snaps the jelly to y = 2.
			_bottomMost[orientation.downIndex] = orientation.downValue > 0 ? Mathf.Ceil(_bottomMost[orientation.downIndex]) : Mathf.Floor(_bottomMost[orientation.downIndex]);
			GridObject ground = PlayGlobal.level.grid.At(Mathf.Round(_bottomMost.x), Mathf.Round(_bottomMost.y), Mathf.Round(_bottomMost.z), grid);

			if(ground != null)
			{
				position.x = Mathf.Round(_bottomMost.x) + Mathf.Round(orientation.down.x * -1f);
				position.y = Mathf.Round(_bottomMost.y) + Mathf.Round(orientation.down.y * -1f);
				position.z = Mathf.Round(_bottomMost.z) + Mathf.Round(orientation.down.z * -1f);
				Fall_Stop();
			}
			else if(Mathf.Abs(position[orientation.downIndex]) > FALL_LIMIT)
			{
				// The transform is still written after Die, although Die has deactivated the
				// object.
				Die();
			}

			transform.position = position;
		}
	}

	public bool Fall_CheckIfCan()
	{
		GridObject ground = null;

		if(fallable)
		{
			Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
			// Checks the single cell directly below the logical position; the jelly's own grid
			// object is passed to At.
			ground = PlayGlobal.level.grid.At(this.position.x + orientation.down.x, this.position.y + orientation.down.y, this.position.z + orientation.down.z, grid);
		}

		return ground == null;
	}

	public void Fall_Stop()
	{
		falling = false;
		Emote_Set(EmoteState.Idle);
		Event_Fall_Complete();
	}

	public bool Fall_ToDeath()
	{
		bool toDeath = false;

		// When grid.ground is set, this always reports false; otherwise it is true only if Ground
		// finds nothing below the transform position.
		if (!grid.ground)
		{
			Orientation orientation = GlobalReference.data.levels.level.jellySpace ? this.orientation : PlayGlobal.level.orientation;
			GridObject ground = PlayGlobal.level.grid.Ground(_transform.position.x, _transform.position.y, _transform.position.z, orientation.downIndex, orientation.downValue);
			toDeath = ground == null;
		}

		return toDeath;
	}

	private void FallArrow_Init()
	{
		for(int i = 0; i < fallArrows.Length; ++i)
		{
			// Arrows are parented to the jelly and hidden until a rotation event shows them.
			fallArrows[i] = Instantiate(sourceFallArrow).GetComponent<FallArrow>();
			fallArrows[i].transform.parent = transform;
			fallArrows[i].gameObject.SetActive(false);
		}
	}

	private void FallArrow_Set(Orientation pOrientation)
	{
		fallArrows[0].gameObject.SetActive(true);
		fallArrows[0].Set(position, pOrientation, true);
	}

	public void FallArrow_SetAll()
	{
		Orientation tmpOrientation = new Orientation();
		Matrix4x4 tmpMatrix = new Matrix4x4();
		Quaternion tmpRotation = Quaternion.identity;

		for(int i = 0; i < fallArrows.Length; ++i)
		{
			// Rotations of 0, 90, 180 and 270 degrees about Z give the four arrow orientations.
			tmpRotation.eulerAngles = new Vector3(0, 0, i * 90);
			tmpMatrix.SetTRS(Vector3.zero, tmpRotation, Vector3.one);
			tmpOrientation.SetMatrix(tmpMatrix);
			fallArrows[i].gameObject.SetActive(true);
			fallArrows[i].Set(position, tmpOrientation, false);
		}
	}

	public void FallArrow_Clear()
	{

		for(int i = 0; i < fallArrows.Length; ++i)
		{
			fallArrows[i].gameObject.SetActive(false);
		}
	}

	//FALL
	//-------------------------------------
	//PASSENGER

	public void Passenger(Transform pFerry, Vector3 pOffset)
	{
		passenger = true;
		passengerFerry = pFerry;
		passengerOffset = pOffset;
	}

	private void Passenger_Update()
	{
		if(passenger)
		{
			// Runs every Update in Play state, so the jelly tracks the ferry frame by frame.
			SetPosition(passengerFerry.position + passengerOffset);
		}
	}

	public void Passenger_Clear()
	{
		passenger = false;
		passengerFerry = null;
		// Rounds to the nearest whole cell so that grid queries match again after riding.
		SetPosition(new Vector3(Mathf.Round(_transform.position.x), Mathf.Round(_transform.position.y), Mathf.Round(_transform.position.z)));
	}

	public bool Passenger_Is(Transform pFerry)
	{
		return pFerry == passengerFerry;
	}

	//PASSENGER
	//-------------------------------------
	//HISTORY

	public void History_Get(ref HistoryItem_Jelly oItem)
	{
		// Copies the state that History_Set restores, including the ferry link.
		oItem.home = home;
		oItem.dead = dead;
		oItem.falling = falling;
		oItem.position = position;
		oItem.rotation = rotation;
		oItem.passenger = passenger;
		oItem.passengerFerry = passengerFerry;
		oItem.passengerOffset = passengerOffset;
	}

	public void History_Set(HistoryItem_Jelly oItem)
	{
		// Home and death are reversed first, so the restore block below can run for a jelly that
		// was alive on the board in the snapshot.
		if(home && !oItem.home)
		{
			HomeUndo();
		}

		if(dead && !oItem.dead)
		{
			DieUndo();
		}

		// While the jelly is still home or dead after the checks above, only the look direction is
		// reset.
		if(!home && !dead)
		{
			falling = oItem.falling;
			SetPosition(oItem.position);
			_transform.rotation = rotation = oItem.rotation;
			passenger = oItem.passenger;
			passengerFerry = oItem.passengerFerry;
			passengerOffset = oItem.passengerOffset;
		}
		LookAt_Reset();
	}

	//HISTORY
	//-------------------------------------
	//CONTROL

	public void Touch_Swipe(Vector3 pUnit)
	{
		// A swipe on an unselected jelly selects it and moves it in the same gesture.
		if(PlayGlobal.level.jellies.jelly != this)
		{
			PlayGlobal.level.jellies.Set(this);
		}

		float mlu, mfu, mup, mle;
		// The level's left and forward axes are projected into camera space, with the depth
		// component dropped, so they can be compared with the 2D swipe.
		Vector3 moveLeftUnitT = PlayGlobal.camera.transform.InverseTransformDirection(PlayGlobal.level.orientation.left);
		moveLeftUnitT.z = 0f;
		moveLeftUnitT.Normalize();
		Vector3 moveForwardUnitT = PlayGlobal.camera.transform.InverseTransformDirection(PlayGlobal.level.orientation.forward * (PlayGlobal.camera.flipped ? -1f : 1f));
		moveForwardUnitT.z = 0f;
		moveForwardUnitT.Normalize();
		mlu = Vector3.Dot(pUnit, moveLeftUnitT);
		mfu = Vector3.Dot(pUnit, moveForwardUnitT);
		mup = Vector3.Dot(pUnit, Vector3.up);
		mle = Vector3.Dot(pUnit, Vector3.left);

		// The dominant projected axis wins, and 0.7 is roughly cos 45°. If level-axis alignment is
		// too weak, the screen left and up axes are used as a fallback.
		if(Mathf.Abs(mlu) > Mathf.Abs(mfu))
		{
			if(mlu > 0.7f)
			{
				// For example, a swipe aligned with the projected left axis gives mlu near 1, so
				// the jelly steps +leftValue along leftIndex.
				Move(PlayGlobal.level.orientation.leftIndex, (1) * PlayGlobal.level.orientation.leftValue);
			}
			else if(mlu < -0.7f)
			{
				Move(PlayGlobal.level.orientation.leftIndex, (-1) * PlayGlobal.level.orientation.leftValue);
			}
			else if(mle > 0.7f)
			{
				Move(PlayGlobal.level.orientation.leftIndex, (1) * PlayGlobal.level.orientation.leftValue);
			}
			else if(mle < -0.7f)
			{
				Move(PlayGlobal.level.orientation.leftIndex, (-1) * PlayGlobal.level.orientation.leftValue);
			}
		}
		else
		{
			if(mfu > 0.7f)
			{
				Move(PlayGlobal.level.orientation.forwardIndex, (1) * PlayGlobal.level.orientation.forwardValue * (PlayGlobal.camera.flipped ? -1 : 1));
			}
			else if(mfu < -0.7f)
			{
				Move(PlayGlobal.level.orientation.forwardIndex, (-1) * PlayGlobal.level.orientation.forwardValue * (PlayGlobal.camera.flipped ? -1 : 1));
			}
			else if(mup > 0.7f)
			{
				Move(PlayGlobal.level.orientation.forwardIndex, (1) * PlayGlobal.level.orientation.forwardValue * (PlayGlobal.camera.flipped ? -1 : 1));
			}
			else if(mup < -0.7f)
			{
				Move(PlayGlobal.level.orientation.forwardIndex, (-1) * PlayGlobal.level.orientation.forwardValue * (PlayGlobal.camera.flipped ? -1 : 1));
			}
		}
	}

	//CONTROL
	//-------------------------------------
	//EVENTS

	protected virtual void Events_Set()
	{
		// Every registration and listener here must be mirrored in Events_Clear, which OnDestroy
		// calls.
		eventMoveComplete = EventManager.RegisterEvent("JELLY_MOVE_COMPLETE");
		eventMoveStart = EventManager.RegisterEvent("JELLY_MOVE_START");
		eventFallStart = EventManager.RegisterEvent("JELLY_FALL_START");
		eventFallComplete = EventManager.RegisterEvent("JELLY_FALL_COMPLETE");
		eventSpecial = EventManager.RegisterEvent("JELLY_SPECIAL");
		eventSelected = EventManager.RegisterEvent("JELLY_SELECT");

		EventManager.AddListener("Scene_Loaded", Event_Loaded);
		EventManager.AddListener("FLIP_COMPLETE", Event_Flip_Complete);
		EventManager.AddListener("ROTATE CHANGE", Event_Rotate_Change);
		EventManager.AddListener("ROTATE COMPLETE", Event_Rotate_Complete);
	}

	protected virtual void Events_Clear()
	{
		EventManager.Remove("JELLY_MOVE_COMPLETE");
		EventManager.Remove("JELLY_MOVE_START");
		EventManager.Remove("JELLY_FALL_START");
		EventManager.Remove("JELLY_FALL_COMPLETE");
		EventManager.Remove("JELLY_SPECIAL");
		EventManager.Remove("JELLY_SELECT");

		EventManager.RemoveListener("Scene_Loaded", Event_Loaded);
		EventManager.RemoveListener("FLIP_COMPLETE", Event_Flip_Complete);
		EventManager.RemoveListener("ROTATE CHANGE", Event_Rotate_Change);
		EventManager.RemoveListener("ROTATE COMPLETE", Event_Rotate_Complete);
	}

	private void Event_Loaded(object pData)
	{
		// Audio is resolved only once the scene has loaded, and the jelly joins the level list and
		// the grid at that point.
		Audio_Init();
		PlayGlobal.level.jellies.Add(this);
		PlayGlobal.level.grid.Add(grid);

		if(PlayGlobal.level.jellies.jelly == this)
		{
			Select();
		}
	}

	protected virtual void Event_Flip_Complete(object pData)
	{
		// Any ferry ride ends when a flip completes. A jelly that was mid-fall is snapped to the
		// nearest cell and its fall is completed (running fall callbacks), then it restarts
		// falling if nothing is below.
		bool bFall = (bool)pData;
		Passenger_Clear();

		if(falling)
		{
			position.x = Mathf.Round(position.x);
			position.y = Mathf.Round(position.y);
			position.z = Mathf.Round(position.z);
			_transform.position = position;
			Fall_Stop();

			if(Fall_CheckIfCan())
			{
				Fall();
			}
		}
	}

	public virtual void Event_Move_Complete()
	{
		++PlayGlobal.level.statistics.moves;
		LookAt_Reset();
		Audio_Squish();

		// The push finishes before JELLY_MOVE_COMPLETE fires, so listeners see the pushed object
		// settled.
		if(pushing)
		{
			pushObject.Pushing_Complete();
			pushing = false;
			pushObject = null;
		}

		eventMoveComplete.Call(this);

		// A supported jelly wobbles in the travel direction; an unsupported one starts falling
		// instead.
		if(!Fall_CheckIfCan())
		{
			corners.WobbleTop(moveTo - moveFrom, new Range(3f, 6f));
		}
		else
		{
			Fall();
		}


		if(this.__moved != null)
		{
			this.__moved();
			this.__moved = null;
		}
	}

	public virtual void Event_Fall_Complete()
	{
		Audio_Fell();
		eventFallComplete.Call();

		// The wobble direction and strength range come from the whole fall, from fallfrom to the
		// landing point.
		corners.WobbleTop(transform.position - fallfrom, new Range(4f, 8f));


		if(this.__fell != null)
		{
			this.__fell();
			this.__fell = null;
		}
	}

	/// <summary>
	/// Returns true only when the tap changed the selection.
	/// </summary>
	public virtual bool Event_Touch_Tap()
	{
		bool selected = false;

		if(PlayGlobal.level.jellies.jelly != this)
		{
			PlayGlobal.level.jellies.Set(this);
			selected = true;
		}

		return selected;
	}

	public virtual void Event_Touch_DoubleTap()
	{
		Special();
	}

	public virtual void Event_Touch_Swipe(Vector3 pUnit)
	{
		// This gate omits the affector states, but Move still rejects capturing and releasing.
		if(!moving && !falling && !dead && !passenger)
			Touch_Swipe(pUnit);
	}

	private void Event_Rotate_Change(object pData)
	{
		// pData must be an Orientation; the first arrow previews the fall direction during
		// rotation.
		FallArrow_Set((Orientation)pData);
	}

	private void Event_Rotate_Complete(object pData)
	{
		LookAt_Reset();
		FallArrow_Clear();
	}

	//EVENTS
	//-------------------------------------
}
}
