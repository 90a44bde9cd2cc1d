using UnityEngine;

namespace CymeLio.Input {
    /// <summary>
    /// A virtual pointer that rides a finger at a screen offset, so the finger does not hide what it
    /// points at. InputCursorManager runs Process each frame while the cursor is active, and
    /// InputManager then reads cursor k in place of finger k.
    /// </summary>
    [System.Serializable]
    public class InputCursor {
        public bool isActive = true;
        public int finger = 0;
        /// <summary>
        /// Screen pixels from the finger to the pointer.
        /// </summary>
        public Vector3 offset = new Vector3(0f, 64f, 0f);

        bool _pressed;
        bool _released;
        bool _down;
        Vector3 _positionScreen;

        public bool pressed {
            get { return _pressed; }
        }

        public bool released {
            get { return _released; }
        }

        public bool down {
            get { return _down; }
        }

        public Vector3 positionScreen {
            get { return _positionScreen; }
        }

        /// <summary>
        /// Starts up, at the centre of the screen.
        /// </summary>
        public void Init() {
            _pressed = false;
            _released = false;
            _down = false;
            _positionScreen = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        /// <summary>
        /// Takes the finger's state for this frame; the pointer keeps its place while the finger is up.
        /// </summary>
        public void Process() {
            _pressed = InputHelper.Tap_Pressed(finger);
            _released = InputHelper.Tap_Released(finger);
            _down = InputHelper.Tap_Down(finger);

            Vector3 lPosition = _positionScreen - offset;
            InputHelper.Tap_Position(ref lPosition, finger);
            _positionScreen = lPosition + offset;
        }
    }
}
