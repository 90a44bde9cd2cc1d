/*
 * Marks a collectable as returned home. Home flags it, deactivates its grid entry, unregisters it
 * from the level's manager and hides the object, relying on the Interactable cached in Start.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
    public class Treasure : MonoBehaviour
    {
        public bool home = false;
        public Interactable interactable;
        public int value = 10;
        public Data.DataFood.Type food;

        public void Start()
        {
            interactable = GetComponent<Interactable>();
        }

        public void Home()
        {
            home = true;
            interactable.grid.active = false;
            PlayGlobal.level.interactables.Remove(interactable);
            gameObject.SetActive(false);

        }
    }
}
