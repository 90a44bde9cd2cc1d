using UnityEngine;

namespace CymeLio.Input {
    /// <summary>
    /// A virtual pointer for devices without touch: keys move it across the screen and one key
    /// presses it. InputCursorManager runs Process each frame while the cursor is active, and
    /// InputManager then reads it in place of a finger.
    /// </summary>
    [System.Serializable]
    public class InputCursor {
        public bool isActive = true;
        public KeyCode keyPress = KeyCode.Space;
        public KeyCode keyLeft = KeyCode.A;
        public KeyCode keyRight = KeyCode.D;
        public KeyCode keyUp = KeyCode.W;
        public KeyCode keyDown = KeyCode.S;
        /// <summary>
        /// Screen pixels per second, on unscaled time so the cursor moves while the game is paused.
        /// </summary>
        public float speed = 600f;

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

        public void Process() {
            _pressed = UnityEngine.Input.GetKeyDown(keyPress);
            _released = UnityEngine.Input.GetKeyUp(keyPress);
            _down = UnityEngine.Input.GetKey(keyPress);

            Vector3 lMove = Vector3.zero;
            if (UnityEngine.Input.GetKey(keyLeft)) {
                lMove.x -= 1f;
            }
            if (UnityEngine.Input.GetKey(keyRight)) {
                lMove.x += 1f;
            }
            if (UnityEngine.Input.GetKey(keyUp)) {
                lMove.y += 1f;
            }
            if (UnityEngine.Input.GetKey(keyDown)) {
                lMove.y -= 1f;
            }

            _positionScreen += lMove * speed * Time.unscaledDeltaTime;
            _positionScreen.x = Mathf.Clamp(_positionScreen.x, 0f, Screen.width);
            _positionScreen.y = Mathf.Clamp(_positionScreen.y, 0f, Screen.height);
        }
    }
}
