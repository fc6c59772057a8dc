// Stand-in for Cinemachine.Utility.UnityVectorExtensions: vector helpers.
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal) => vector - Vector3.Dot(vector, planeNormal) * planeNormal;
    }
}
