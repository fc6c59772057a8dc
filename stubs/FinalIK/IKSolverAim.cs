// Stand-in for RootMotion.FinalIK.IKSolverAim: the aim solver's target and weight, kept as set.
using UnityEngine;

namespace RootMotion.FinalIK
{
    [System.Serializable]
    public class IKSolverAim
    {
        public Transform target;
        public float IKPositionWeight = 1f;
    }
}
