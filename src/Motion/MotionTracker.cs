/*
 * Records the position and facing of an animator's root and chosen bones in the animator's local
 * space, storing them in per-frame arrays. Both constructors fill frame 0 at once, and Update
 * overwrites any chosen frame slot with a new sample. The root keeps facing and velocity. Each
 * bone is keyed by an integer id and keeps local position and facing, and BonesMap gives the bone
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Motion {
    public sealed class MotionTracker {

        private MotionData[] _rootData;
        /// <summary>
        /// Each array holds framesCount entries for one bone id.
        /// </summary>
        private IDictionary<int, MotionData[]> _framesData;
        private IReadOnlyList<int> _bonesMap;
        private IDictionary<int, Transform> _transforms;
        private Animator _animator;

        public IReadOnlyList<MotionData> RootData => _rootData;
        public IDictionary<int, MotionData[]> FramesData => _framesData;
        public IReadOnlyList<int> BonesMap => _bonesMap;

        /// <summary>
        /// Bone ids are name hashes, so two bones with the same name make Dictionary.Add throw;
        /// framesCount must be at least 1 because slot 0 is written here.
        /// </summary>
        public MotionTracker(Animator animator,Transform[] transforms,int framesCount) {

            _animator = animator;
            _transforms = new Dictionary<int, Transform>();
            var bonesCount = transforms.Length;
            var bonesMap = new int[bonesCount];
            _bonesMap = bonesMap;
            _framesData = new Dictionary<int, MotionData[]>();
            _rootData = new MotionData[framesCount];
            var animatorTransform = animator.transform;
            // Directions are rotated by the inverse root rotation so that they are relative to the
            // character's heading rather than to the world.
            var inverseRotation = Quaternion.Inverse(animatorTransform.rotation);
            var localForward = inverseRotation * animatorTransform.forward;
            var localVelocity = inverseRotation * animator.velocity;
            _rootData[0] = new MotionData { Forward = localForward, Velocity = localVelocity };

            for(int i = 0; i < bonesCount; i++) {

                var bone = transforms[i];
                var boneId = bone.name.GetHashCode();
                // InverseTransformPoint also undoes the animator transform's position and scale,
                // whereas the direction terms only undo rotation.
                var localPosition = animatorTransform.InverseTransformPoint(bone.position);
                localForward = inverseRotation * bone.forward;
                bonesMap[i] = boneId;
                _transforms.Add(boneId, bone);
                _framesData[boneId] = new MotionData[framesCount];
                _framesData[boneId][0] = new MotionData { LocalPosition = localPosition, Forward = localForward };
            }
        }

        /// <summary>
        /// Reuses a caller's id-to-transform map and bone order instead of building them; every id
        /// in bonesMap must be a key in transforms, or the lookup throws.
        /// </summary>
        public MotionTracker(Animator animator, IDictionary<int, Transform> transforms, IReadOnlyList<int> bonesMap, int framesCount) {

            _animator = animator;
            _transforms = transforms;
            _bonesMap = bonesMap;
            _framesData = new Dictionary<int,MotionData[]>();
            _rootData = new MotionData[framesCount];
            var animatorTransform = animator.transform;
            var inverseRotation = Quaternion.Inverse(animatorTransform.rotation);
            var localForward = inverseRotation * animatorTransform.forward;
            var localVelocity = inverseRotation * animator.velocity;
            _rootData[0] = new MotionData { Forward = localForward, Velocity = localVelocity };

            for (int i = 0; i < bonesMap.Count; i++) {

                var boneId = bonesMap[i];
                var bone = _transforms[boneId];
                var localPosition = animatorTransform.InverseTransformPoint(bone.position);
                localForward = inverseRotation * bone.forward;
                _framesData[boneId] = new MotionData[framesCount];
                _framesData[boneId][0] = new MotionData { LocalPosition = localPosition, Forward = localForward };
            }
        }

        /// <summary>
        /// frameIndex must lie in 0..framesCount−1, and each id in BonesMap must still have the
        /// array created for it at construction, or the write throws.
        /// </summary>
        public void Update(int frameIndex) {

            var animatorTransform = _animator.transform;
            var inverseRotation = Quaternion.Inverse(animatorTransform.rotation);
            var localForward = inverseRotation * animatorTransform.forward;
            var localVelocity = inverseRotation * _animator.velocity;
            _rootData[frameIndex] = new MotionData { Forward = localForward, Velocity = localVelocity };
            
            for (int i = 0; i < _bonesMap.Count; i++) {

                var boneId = _bonesMap[i];
                var bone = _transforms[boneId];
                var localPosition = animatorTransform.InverseTransformPoint(bone.position);
                localForward = inverseRotation * bone.forward;
                _framesData[boneId][frameIndex] = new MotionData { LocalPosition = localPosition, Forward = localForward };
            }
        }
    }
}
