/*
 * Drives a set of InputCursor objects as a replacement for touch input. On Awake it takes the
 * Camera on the same GameObject and registers itself with InputManager.Cursors_Set, which makes
 * collider input read cursor state and sizes the finger slots to the cursor count. It then
 * initializes every cursor. Each frame, while the manager is active, it calls Process on each
 * active cursor.
 */
using UnityEngine;

namespace CymeLio.Input {
    public class InputCursorManager : MonoBehaviour {
        public InputCursor[] cursors;
        [HideInInspector]
        public Camera localCamera;
        [HideInInspector]
        public bool isActive = true;
        Vector3 screenPosition = Vector3.zero;
        
        #region LIFECYCLE
        protected virtual void Awake() {
            localCamera = GetComponent<Camera>();
            // Cursors_Set reads cursors.Length, so the array must be assigned before Awake runs; a
            // null array throws here.
            InputManager.Cursors_Set(this);
            
            Init();
        }
        
        protected virtual void OnDestroy() {
        }
        #endregion
    
        #region PROCESS
        void Update() {
            if (isActive) {
                // The index in this array is the finger index that InputManager passes to its
                // Collider_Tap methods, so the order of the cursors matters.
                for (int i = 0; i < cursors.Length; i++) {
                    if (cursors[i].isActive) {
                        cursors[i].Process();
                    }
                }
            }
        }
        #endregion
        
        #region INTERNAL METHODS
        protected virtual void Init() {
            for (int i = 0; i < cursors.Length; i++) {
                cursors[i].Init();
            }
        }
        #endregion
    }

}
