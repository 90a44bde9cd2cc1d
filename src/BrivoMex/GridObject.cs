/*
 * Tracks an object's footprint on the grid as a set of Vector3 offsets in volume, with volumeCount
 * kept equal to its length after every change. Awake and Volume_Reset fall back to a single zero
 * offset, and the cached transform is refreshed on each enable.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
    public class GridObject : MonoBehaviour
    {
        public Grid grid;
        [HideInInspector]
        public int index;
        public bool @dynamic;
        public bool ground = true;
        public Vector3[] volume;
        [HideInInspector]
        public int volumeCount;
        public bool active = true;
        [HideInInspector]
        public Transform _transform;

        public virtual void Awake()
        {
            if (volume.Length == 0)
            {
                volume = new Vector3[] { Vector3.zero };
            }
            volumeCount = volume.Length;
            _transform = transform;
        }

        public virtual void OnEnable()
        {
            _transform = transform;
        }

        /// <summary>
        /// Offsets already present are skipped, so adding the same offset twice leaves volume
        /// unchanged.
        /// </summary>
        public void Volume_Add(Vector3 pVolume)
        {
            List<Vector3> volumeList = new List<Vector3>(volume);
            if (!volumeList.Contains(pVolume))
            {
                volumeList.Add(pVolume);
            }
            volume = volumeList.ToArray();
            volumeCount = volume.Length;
        }

        /// <summary>
        /// List.Remove drops only the first match, so duplicates set in the Inspector need one call
        /// each; removing the last offset leaves volume empty with volumeCount 0 until Volume_Reset
        /// runs.
        /// </summary>
        public void Volume_Remove(Vector3 pVolume)
        {
            List<Vector3> volumeList = new List<Vector3>(volume);
            if (volumeList.Contains(pVolume))
            {
                volumeList.Remove(pVolume);
            }
            volume = volumeList.ToArray();
            volumeCount = volume.Length;
        }

        public void Volume_Reset()
        {
            volume = new Vector3[] { Vector3.zero } ;
            volumeCount = volume.Length;
        }
    }
}
