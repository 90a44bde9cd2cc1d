using UnityEngine;
using System.Collections.Generic;

namespace CymeLio.Dialogs
{
    /// <summary>
    /// Opens dialogs from its prefabs as children of its own object and keeps the open ones in a
    /// stack, oldest first. From the open dialogs' flags it drives the blocker (swallows touches
    /// behind the top blocking dialog), the overlay (shown behind the top overlay dialog) and the
    /// pause (Time.timeScale is 0 from the open of a pausing dialog until it has closed).
    /// Each new dialog is placed in front of the open ones: depth is the z-span of its content
    /// around its root, and the blocker and the overlay go just behind that span.
    /// </summary>
    public class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Gap along z between a dialog, the blocker behind it and the dialog below.
        /// </summary>
        private const float DEPTH_GAP = 1f;

        public Dialog[] dialogs;
        public new Camera camera;
        public DialogBlocker blocker;
        public GameObject overlay;
        /// <summary>
        /// Set on the persistent manager; its dialogs and events outlive scene changes.
        /// </summary>
        public bool global;
        /// <summary>
        /// Event names this manager registers and listens to, payload = dialog uid. Empty: none.
        /// </summary>
        public string eventOpen = string.Empty;
        public string eventClose = string.Empty;

        private List<Dialog> opened = new List<Dialog>();
        private bool paused;

        // Pauses are counted over every manager, so the time scale is restored only when the last
        // pausing dialog anywhere has closed.
        private static int pauses = 0;
        private static float pauseTimeScale = 1f;

        //--------------------------------------
        // LIFECYCLE
        //--------------------------------------

        protected virtual void Awake()
        {
            if (blocker != null)
            {
                blocker.Init(this);
                blocker.Hide();
            }

            if (overlay != null)
            {
                overlay.SetActive(false);
            }

            EventManager.EventScope lScope = global ? EventManager.EventScope.Global : EventManager.EventScope.Scene;

            if (eventOpen.Length > 0)
            {
                EventManager.RegisterEvent(eventOpen).scope = lScope;
                EventManager.AddListener(eventOpen, Event_Open);
            }

            if (eventClose.Length > 0)
            {
                EventManager.RegisterEvent(eventClose).scope = lScope;
                EventManager.AddListener(eventClose, Event_Close);
            }
        }

        protected virtual void OnDestroy()
        {
            if (eventOpen.Length > 0)
            {
                EventManager.RemoveListener(eventOpen, Event_Open);
            }

            if (eventClose.Length > 0)
            {
                EventManager.RemoveListener(eventClose, Event_Close);
            }

            Pause_Set(false);
        }

        //--------------------------------------
        // OPEN / CLOSE
        //--------------------------------------

        /// <summary>
        /// Opens the prefab whose uid matches; null for an unknown uid.
        /// </summary>
        public Dialog Open(string pUID)
        {
            for (int _i = 0; _i < dialogs.Length; _i++)
            {
                if (dialogs[_i].uid == pUID)
                {
                    return Open(dialogs[_i].gameObject, false);
                }
            }

            Debug.LogWarning("DialogManager : Dialog does not exist : " + pUID);
            return null;
        }

        /// <summary>
        /// pResourceAsset marks a prefab loaded through Resources, released when the dialog goes.
        /// </summary>
        public Dialog Open(GameObject pPrefab, bool pResourceAsset)
        {
            GameObject _object = Instantiate(pPrefab, transform);
            Dialog _dialog = _object.GetComponent<Dialog>();

            _dialog.resourceAsset = pResourceAsset;
            _dialog.Init(this);

            Depth_Place(_dialog);
            opened.Add(_dialog);

            Blocker_Refresh();
            Pause_Refresh();

            _dialog.Open();

            return _dialog;
        }

        public void Close(Dialog pDialog)
        {
            pDialog.Close();
        }

        /// <summary>
        /// Called by the dialog once it is open: the dialog below it steps back.
        /// </summary>
        public void OnOpened(Dialog pDialog)
        {
            int _index = opened.IndexOf(pDialog);

            if (_index > 0)
            {
                opened[_index - 1].Deactivate();
            }
        }

        /// <summary>
        /// Called by the dialog once it has closed: it leaves the stack, and if it was the top one
        /// the new top steps forward again.
        /// </summary>
        public void OnClosed(Dialog pDialog)
        {
            int _index = opened.IndexOf(pDialog);

            opened.Remove(pDialog);

            if (_index > 0 && _index == opened.Count)
            {
                opened[_index - 1].Activate();
            }

            Blocker_Refresh();
            Pause_Refresh();
        }

        //--------------------------------------
        // BLOCKER / OVERLAY / PAUSE
        //--------------------------------------

        /// <summary>
        /// Re-applies the open dialogs' blocker and overlay flags, e.g. after a dialog changed its
        /// own flag.
        /// </summary>
        public void Blocker_Refresh()
        {
            Dialog _blocking = null;
            Dialog _overlaid = null;

            for (int _i = 0; _i < opened.Count; _i++)
            {
                if (opened[_i].blocker) _blocking = opened[_i];
                if (opened[_i].overlay) _overlaid = opened[_i];
            }

            if (blocker != null)
            {
                // Hide first: Show registers a new touch each time.
                blocker.Hide();

                if (_blocking != null)
                {
                    Depth_Behind(blocker.transform, _blocking);
                    blocker.Show();
                }
            }

            if (overlay != null)
            {
                overlay.SetActive(_overlaid != null);

                if (_overlaid != null)
                {
                    Depth_Behind(overlay.transform, _overlaid);
                }
            }
        }

        private void Pause_Refresh()
        {
            bool _pause = false;

            for (int _i = 0; _i < opened.Count; _i++)
            {
                if (opened[_i].pause) _pause = true;
            }

            Pause_Set(_pause);
        }

        private void Pause_Set(bool pPause)
        {
            if (pPause == paused) return;

            paused = pPause;

            if (paused)
            {
                if (pauses == 0)
                {
                    pauseTimeScale = Time.timeScale;
                    Time.timeScale = 0f;
                }

                pauses++;
            }
            else
            {
                pauses--;

                if (pauses == 0)
                {
                    Time.timeScale = pauseTimeScale;
                }
            }
        }

        //--------------------------------------
        // DEPTH
        //--------------------------------------

        /// <summary>
        /// Alone, a dialog keeps its prefab z. Above others, its content's far side goes in front
        /// of the top dialog's near side, leaving room for the blocker between them. Example: depth
        /// 0..0 on a stack whose top sits at z 0 gives z -2, with its blocker at -1.
        /// </summary>
        private void Depth_Place(Dialog pDialog)
        {
            if (opened.Count == 0) return;

            Dialog _top = opened[opened.Count - 1];
            Vector3 _position = pDialog.transform.localPosition;
            float _front = _top.transform.localPosition.z + _top.depth.min;

            _position.z = Mathf.Min(_position.z, _front - DEPTH_GAP * 2f - pDialog.depth.max);
            pDialog.transform.localPosition = _position;
        }

        /// <summary>
        /// Puts a child of the manager just behind the dialog's content.
        /// </summary>
        private void Depth_Behind(Transform pTransform, Dialog pDialog)
        {
            Vector3 _position = pTransform.localPosition;
            _position.z = pDialog.transform.localPosition.z + pDialog.depth.max + DEPTH_GAP;
            pTransform.localPosition = _position;
        }

        //--------------------------------------
        // EVENTS
        //--------------------------------------

        private void Event_Open(object pData)
        {
            Open((string)pData);
        }

        /// <summary>
        /// Closes the newest open dialog with that uid.
        /// </summary>
        private void Event_Close(object pData)
        {
            for (int _i = opened.Count - 1; _i >= 0; _i--)
            {
                if (opened[_i].uid == (string)pData)
                {
                    Close(opened[_i]);
                    return;
                }
            }
        }
    }
}
