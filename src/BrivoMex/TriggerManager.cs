/*
 * Holds the list of triggers and decides when they are checked. While no jelly is falling,
 * triggers are checked once per JELLY_MOVE_COMPLETE event through SlowUpdate. While any jelly
 * falls, counted between JELLY_FALL_START and JELLY_FALL_COMPLETE, Update checks them every frame
 * instead. It also keeps a list of affectors registered through Affector_Add.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BrivoMex
{
    public class TriggerManager : MonoBehaviour
    {
        [HideInInspector]
        public List<Trigger> stack;
        /// <summary>
        /// Cached count that the update loops use. Add and Remove refresh it after every change to
        /// stack.
        /// </summary>
        private int stackCount = 0;
        private List<TriggerAffector> affectors = new List<TriggerAffector>();
        private int affectorsCount = 0;
        /// <summary>
        /// Number of falls in progress. Example: two starts and one complete leave it at 1, so
        /// per-frame checks go on. It is clamped at 0, so an extra complete cannot make it
        /// negative.
        /// </summary>
        private int jellyFalling;

        #region Main Methods
        private void Start()
        {
            Events_Set();
        }

        private void OnDestroy()
        {
            stack.Clear();
            stack = null;
            affectors.Clear();
            affectors = null;

            Events_Clear();
        }

        private void Update()
        {
            // Checks triggers every frame while something is falling, so hazards and buttons react
            // during the fall.
            if (jellyFalling > 0)
            {
                for (int i = 0; i < stackCount; i++)
                {
                    stack[i].SlowUpdate();
                }
            }
        }
        #endregion

        #region Update Methods
        public void SlowUpdate()
        {
            // Only runs when nothing is falling, because Update already covers the falling case.
            if (jellyFalling == 0)
            {
                for (int i = 0; i < stackCount; i++)
                {
                    stack[i].SlowUpdate();
                }
            }
        }
        #endregion

        #region Stack Methods
        public void Add(Trigger pObject)
        {
            // The list is created on the first Add if it has not been assigned yet.
            if (stack == null)
            {
                stack = new List<Trigger>();
            }

            stack.Add(pObject);
            stackCount = stack.Count;
        }

        public void Remove(Trigger pObject)
        {
            if (stack != null)
            {
                stack.Remove(pObject);
                stackCount = stack.Count;
            }
        }
        #endregion

        #region Affector Methods
        public void Affector_Add(TriggerAffector pAffector)
        {
            affectors.Add(pAffector);
            affectorsCount = affectors.Count;
        }

        public void Affector_Remove(TriggerAffector pAffector)
        {
            affectors.Remove(pAffector);
            affectorsCount = affectors.Count;
        }
        #endregion

        #region Event Methods
        private void Events_Set()
        {
            EventManager.AddListener("JELLY_MOVE_COMPLETE", Event_Jelly_Move_Complete);

            EventManager.AddListener("JELLY_FALL_START", Event_Jelly_Fall_Start);
            EventManager.AddListener("JELLY_FALL_COMPLETE", Event_Jelly_Fall_Complete);
        }

        private void Events_Clear()
        {
            EventManager.RemoveListener("JELLY_MOVE_COMPLETE", Event_Jelly_Move_Complete);

            EventManager.RemoveListener("JELLY_FALL_START", Event_Jelly_Fall_Start);
            EventManager.RemoveListener("JELLY_FALL_COMPLETE", Event_Jelly_Fall_Complete);
        }

        private void Event_Jelly_Move_Complete(object pData)
        {
            SlowUpdate();
        }

        private void Event_Jelly_Fall_Start(object pData)
        {
            jellyFalling++;
        }

        private void Event_Jelly_Fall_Complete(object pData)
        {
            jellyFalling--;
            jellyFalling = Mathf.Max(jellyFalling, 0);
        }
        #endregion
    }
}
