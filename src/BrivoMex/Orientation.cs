/*
 * Keeps a rotation matrix and three axis vectors, down, left and forward, each snapped to the
 * nearest signed world axis, with the axis number (0 x, 1 y, 2 z) and the sign stored beside it.
 * Setting the matrix recomputes all three and then the two up diagonals, which depend on down and
 * left. FromDir builds a new orientation turned in quarter steps about the current forward axis.
 */
using UnityEngine;

namespace BrivoMex
{
    public class Orientation
    {
        public int leftValue = 1;
        public int leftIndex = 0;
        public Matrix4x4 matrix;
        private Vector3 _left = new Vector3();

        public int downValue = 1;
        public int downIndex = 1;
        private Vector3 _down = new Vector3();

        public int forwardValue = 1;
        public int forwardIndex = 2;
        private Vector3 _forward = new Vector3();

        public Vector3 upLeft = new Vector3();
        public Vector3 upRight = new Vector3();

        public Orientation()
        {
            matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
            down = matrix.MultiplyVector(Vector3.down);
            left = matrix.MultiplyVector(Vector3.left);
            forward = matrix.MultiplyVector(Vector3.forward);
            CalculateDiagonals();
        }

        public Orientation (Matrix4x4 pMatrix)
        {
            SetMatrix(pMatrix);
        }

        public Vector3 left
        {
            get
            {
                return _left;
            }
            set
            {
                SnapVector(value, ref leftValue, ref leftIndex, ref _left);
            }
        }

        public Vector3 down
        {
            get
            {
                return _down;
            }
            set
            {
                SnapVector(value, ref downValue, ref downIndex, ref _down);
            }
        }

        public Vector3 forward
        {
            get
            {
                return _forward;
            }
            set
            {
                SnapVector(value, ref forwardValue, ref forwardIndex, ref _forward);
            }
        }

        /// <summary>
        /// Picks the component with the largest magnitude, x winning ties over y and y over z, and
        /// writes its sign as ±1 on that axis. Mathf.Sign gives 1 for zero, so a zero vector
        /// becomes (1,0,0). Example: (0.2, -0.9, 0.3) gives index 1, value -1 and vector (0,-1,0).
        /// </summary>
        private void SnapVector(Vector3 pInputVector, ref int pValue, ref int pIndex, ref Vector3 pVector)
        {
            Vector3 i = pInputVector;
            pVector.Normalize();

            float absX = Mathf.Abs(i.x);
            float absY = Mathf.Abs(i.y);
            float absZ = Mathf.Abs(i.z);

            if (absX >= absY && absX >= absZ)
            {
                pIndex = 0;
                pValue = (int)Mathf.Sign(i.x);
            }
            else if (absY >= absX && absY >= absZ)
            {
                pIndex = 1;
                pValue = (int)Mathf.Sign(i.y);

            }
            else if (absZ >= absX && absZ >= absY)
            {
                pIndex = 2;
                pValue = (int)Mathf.Sign(i.z);
            }
            
            pVector.x = 0;
            pVector.y = 0;
            pVector.z = 0;
            
            pVector[pIndex] = pValue;
        }

        public void SetMatrix(Matrix4x4 pMatrix)
        {
            matrix = pMatrix;
            down = matrix.MultiplyVector(Vector3.down);
            left = matrix.MultiplyVector(Vector3.left);
            forward = matrix.MultiplyVector(Vector3.forward);
            CalculateDiagonals();
        }

        /// <summary>
        /// With the identity matrix, down is (0,-1,0) and left is (-1,0,0), so upLeft is
        /// (-0.71,0.71,0) and upRight is (0.71,0.71,0).
        /// </summary>
        private void CalculateDiagonals()
        {
            upLeft = (down * -1 + left).normalized;
            upRight = (down * -1 + left * -1).normalized;
        }

        /// <summary>
        /// The turn is multiplied on the left, so it acts about the world-space forward axis after
        /// the existing rotation. From the identity with pDir 1, down moves from the y axis onto
        /// the x axis, so downIndex goes from 1 to 0. The input orientation is not modified.
        /// </summary>
        public static Orientation FromDir(Orientation pOrientation, int pDir)
        {
            Orientation o = new Orientation();
            Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(90 * pDir, pOrientation.forward), Vector3.one);
            o.SetMatrix(m * pOrientation.matrix);
            return o;
        }
    }
}
