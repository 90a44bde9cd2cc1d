/*
 * Tracks the interactables registered in a level and, in a second list, those that also carry a
 * Treasure component. SlowUpdate makes things fall only when the current level allows it.
 * RefreshVisible shows or hides each object by its side of a point along the level's forward axis.
 * Treasures_Ratio reports how many treasures are home, and Remove drops the matching treasure too,
 * keeping both lists in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrivoMex.Data;

namespace BrivoMex
{
    public class InteractableManager : MonoBehaviour
    {
        [HideInInspector]
        public List<Interactable> stack = new List<Interactable>();
        [HideInInspector]
        public List<Treasure> treasures = new List<Treasure>();

        private int count;

        /// <summary>
        /// True once any registered object is falling; the scan stops at the first one found.
        /// </summary>
        public bool busy
        {
            get
            {
                int i;
                bool re = false;

                for (i = 0; i < stack.Count; i++)
                {
                    if (stack[i].falling)
                    {
                        re = true;
                        break;
                    }

                }
                return re;

            }

        }

        private void Awake()
        {

        }

        // ****************
        // BASE
        // ****************

        public void SlowUpdate()
        {
            // chute des objets
            if (GlobalReference.data.levels.level.thingsCanFall) Fall();

        }




        /// <summary>
        /// Both lists are emptied and set to null, so the manager cannot be used after destruction.
        /// </summary>
        void OnDestroy()
        {
            // nettoyage
            stack.Clear();
            treasures.Clear();
            stack = null;
            treasures = null;
        }


        // ****************
        // MANIP
        // ****************

        public void Add(Interactable pObject)
        {
            // nouvel objet   
            stack.Add(pObject);
            count = stack.Count;



            Treasure tre = pObject.GetComponent<Treasure>();

            if (tre != null)
            {
                treasures.Add(tre);
            }
        }

        public void Remove(Interactable pObject)
        {
            // The treasure removal below still runs when the object was never in stack.
            if (stack.Contains(pObject)) stack.Remove(pObject);

            Treasure tre = pObject.GetComponent<Treasure>();

            if (tre != null)
            {
                treasures.Remove(tre);
            }


            count = stack.Count;
        }


        public void Fall()
        {
            int i;

            for (i = 0; i < stack.Count; i++)
            {
                // Each object decides for itself whether it can fall before falling.
                if (stack[i].Fall_CheckIfCan()) stack[i].Fall();


            }


        }

        public void RefreshVisible(Vector3 pPoint)
        {
            int i;

            // Objects level with or ahead of the point are shown: with forwardValue -1, an object
            // at 3 and a point at 5 give (3-5)*-1 = 2, so it shows.
            for (i = 0; i < stack.Count; i++)
            {
                //avant ou arrière ?
                if ((((stack[i].transform.position[PlayGlobal.level.orientation.forwardIndex] - (pPoint[PlayGlobal.level.orientation.forwardIndex])) * PlayGlobal.level.orientation.forwardValue) >= 0))
                    stack[i].Show();
                else
                    stack[i].Hide();
            }
        }

        public double Treasures_Ratio()
        {
            int i;
            double re = 1d;
            double count = 0d;
            // With no treasures the ratio stays 1; 2 of 5 home gives 0.4.
            if (treasures.Count > 0)
            {
                for (i = 0; i < treasures.Count; i++)
                {
                    count += treasures[i].home ? 1 : 0;
                }

                re = count / treasures.Count;
            }
            return re;
        }
    }
}
