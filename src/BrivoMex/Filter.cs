/*
 * Colours the planes mesh with the colour of one jelly type at a time and can cycle through
 * several types on a timer. When automatic is on and there is more than one state, Update counts
 * up to the current state's interval, moves to the next state with wrap-around, and pulses the
 * colour's alpha in the meantime. Each state change, and each jelly that finishes moving or
 * falling, runs CheckAbove. CheckAbove makes the disco ball strike a jelly in the cell above if
 * its type differs from the current one. HistoryTarget_Filter copies stateIndex, time and state in
 * and out for undo.
 */
using UnityEngine;

namespace BrivoMex
{
	[RequireComponent(typeof(Snappable))]
	[RequireComponent(typeof(GridObject))]
	public class Filter : MonoBehaviour {

		public GameObject planes;
		public DiscoBall discoball;
		/// <summary>
		/// Start reads states[stateIndex] while stateIndex is still 0, so this array needs at least
		/// one entry.
		/// </summary>
		public FilterState[] states;
		public TweenHelper.EaseType colorEase;

		public bool automatic = true;

		private GridObject grid;
		private Mesh mesh;
		private Color[] vertexColors;
		private Color32[] vertexColors32;
		private float time;
		private State state;
		private int stateIndex;
		/// <summary>
		/// Advanced together with stateIndex in Update; History_Set resets it to the index after
		/// stateIndex.
		/// </summary>
		private int stateIndexNext;
		private Color _color = new Color();
		private Transform _transform;
		private Vector3 _above;

		public enum State {
			Idle,
			Waiting
		}

		private void Awake() {
			// Added here so the history target exists and registers in its own Start.
			gameObject.AddComponent<HistoryTarget_Filter>();
			grid = GetComponent<GridObject>();
			_transform = transform;
			// Reading MeshFilter.mesh gives this object its own mesh instance, so recolouring does
			// not touch other objects that share the mesh.
			mesh = planes.GetComponent<MeshFilter>().mesh;

			Events_Set();
		}
		
		private void Start() {
			PlayGlobal.level.grid.Add(grid);
			Set(states[stateIndex]);
		}
		
		/// <summary>
		///   While waiting, advances to the next state after its interval
		///   and pulses the colour of the current state in and out.
		/// </summary>
		private void Update() {
			if (state == State.Waiting) {
				time += Time.deltaTime;
				if (time >= states[stateIndex].interval) {
					stateIndex = CalculateNext(stateIndex);
					stateIndexNext = CalculateNext(stateIndexNext);
					Set(states[stateIndex]);
				}
				// The colour is read again each frame, so a state change applied in the lines
				// above is picked up in the same frame.
				_color = GlobalReference.data.jellies.FromType(states[stateIndex].type).color;
				// Worked example with interval 2: time 0.5 gives 0.25, and sin(0.25π) ≈ 0.71; time
				// 1 gives the peak of 1; time 2 gives 0. The alpha rises and falls once per
				// interval, then colorEase shapes it.
				float i = time / states[stateIndex].interval;
				i = Mathf.Sin(i * Mathf.PI);
				i = TweenHelper.Ease(0, 1, i, colorEase);
				_color.a = i;
				SetColor(_color);
			}
		}
		
		private void OnDestroy() {
			Events_Clear();
		}
		
		/// <summary>
		///   Returns the index that follows, wrapping around the states.
		/// </summary>
		private int CalculateNext(int pIndex) {
			int index = pIndex;
			index++;
			// Wraps past the end: with 3 states, index 2 becomes 3 % 3 = 0.
			index %= states.Length;
			return index;
		}
		
		private void Set(FilterState pState) {
			SetColor(GlobalReference.data.jellies.FromType(pState.type).color);
			time = 0;
			// With automatic off, or only one state, the filter stays Idle and Update never
			// advances it.
			state = (automatic && states.Length > 1) ? State.Waiting : State.Idle;
			// A new state can turn a matching jelly above into a mismatched one, so the check is
			// repeated on every change.
			CheckAbove();
		}
		
		private void SetColor(Color pColor) {
			// Both arrays are rebuilt at the current vertex count on every call, and the mesh gets
			// both colors and colors32.
			vertexColors = new Color[mesh.vertexCount];
			vertexColors32 = new Color32[mesh.vertexCount];
			for (int i = 0; i < vertexColors.Length; i++) {
				vertexColors[i] = pColor;
				vertexColors32[i] = pColor;
			}
			mesh.colors = vertexColors;
			mesh.colors32 = vertexColors32;
		}
		
		private void CheckAbove(){
			// Negating down gives the cell on the far side of the level's current down direction,
			// so "above" turns with the level.
			_above = _transform.position + PlayGlobal.level.orientation.down * -1f;
			GridObject gridObject = PlayGlobal.level.grid.Dynamic_At(_above.x, _above.y, _above.z);
			if (gridObject != null) {
				Jelly jelly = gridObject.GetComponent<Jelly>();
				// Only a jelly whose type differs from the current state's type is struck; a
				// matching jelly is left alone.
				if (jelly != null && jelly.type != states[stateIndex].type) {
					discoball.Strike(jelly);
				}
			}
		}

		public void History_Get(ref HistoryItem_Filter oItem) {
			oItem.stateIndex = stateIndex;
			oItem.time = time;
			oItem.state = state;
		}

		public void History_Set(HistoryItem_Filter oItem) {
			stateIndex = oItem.stateIndex;
			stateIndexNext = CalculateNext(stateIndex);
			// Set resets time and state, and it runs CheckAbove, so a strike can fire during undo.
			// The next two lines then put back the recorded state and time, so the filter resumes
			// partway through its interval.
			Set(states[stateIndex]);
			state = oItem.state;
			time = oItem.time;
		}

		private void Events_Set() {
			// A jelly arriving or landing above the filter ends with one of these events, so the
			// cell is checked again.
			EventManager.AddListener("JELLY_MOVE_COMPLETE", Event_Jelly);
			EventManager.AddListener("JELLY_FALL_COMPLETE", Event_Jelly);
		}

		private void Events_Clear() {
			EventManager.RemoveListener("JELLY_MOVE_COMPLETE", Event_Jelly);
			EventManager.RemoveListener("JELLY_FALL_COMPLETE", Event_Jelly);
		}

		private void Event_Jelly(object pData) {
			CheckAbove();
		}
	}
}
