// Stand-in for Cinemachine.CameraState: a camera's lens, position, orientation and targets; no correction is applied.
using UnityEngine;

namespace Cinemachine
{
    public struct CameraState
    {
        public LensSettings Lens;
        public Vector3 ReferenceUp;
        public Vector3 ReferenceLookAt;
        public bool HasLookAt;
        public Vector3 RawPosition;
        public Quaternion RawOrientation;

        public Vector3 CorrectedPosition => RawPosition;

        public Quaternion CorrectedOrientation => RawOrientation;
    }
}
