/*
 * Mirrors an incoming direction about the forward axis of the assigned normal transform, which
 * serves as the reflecting surface's normal.
 */
using UnityEngine;

namespace BrivoMex
{
    public class LaserReflector : MonoBehaviour
    {
        public Transform normal;
        public BoxCollider surface;

        private Transform _transform;

        private void Awake()
        {
            this._transform = this.transform;
        }

        public Vector3 Reflect(Vector3 pDirection)
        {
            // Transform.forward is unit length, which Vector3.Reflect needs to keep the result's
            // length.
            return Vector3.Reflect(pDirection, this.normal.forward);
        }
    }
}
