// Stand-in for RootMotion.FinalIK.AimIK: an aim IK component holding its solver's settings; no bone is moved.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }
}
