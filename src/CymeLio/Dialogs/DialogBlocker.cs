/*
 * Provides a blocker object that its DialogManager shows and hides. While shown, it registers its
 * own collider with InputManager with a touch handler that does nothing. Hide or destruction
 * removes that registration.
 */
using UnityEngine;

namespace CymeLio.Dialogs
{
    public class DialogBlocker : MonoBehaviour
    {
        private DialogManager manager;

        #region INPUT
        protected InputColliderTouch touch;
        #endregion

        protected virtual void OnDestroy()
        {
            if (touch != null)
            {
                InputManager.Collider_Remove(touch);
                touch = null;
            }
        }

        public virtual void Init(DialogManager pManager)
        {
            manager = pManager;
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            // A 3D Collider is only passed when there is no Collider2D, so a 2D collider wins when
            // both exist. The same empty handler is given for all three callbacks.
            touch = InputManager.Collider_Add(GetComponent<Collider2D>() == null ? GetComponent<Collider>() : null, GetComponent<Collider2D>() != null ? GetComponent<Collider2D>() : null, manager.camera, Input_Touch, Input_Touch, Input_Touch);
        }

        public virtual void Hide()
        {
            if (touch != null)
            {
                InputManager.Collider_Remove(touch);
                touch = null;
            }

            gameObject.SetActive(false);
        }

        private void Input_Touch()
        {
        }
    }
}
