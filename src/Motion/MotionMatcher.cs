/*
 * Samples a character's motion on a timer and feeds it to cross-fade requests. MotionCost scores
 * how far a stored frame differs from a current one: for the root by facing and velocity, for a
 * bone by facing and local position, with each term scaled by inspector factors. MotionMatcher
 * builds a MotionTracker over the chosen bones in Start and refreshes its single snapshot every
 * 1/_frameRate seconds. It then hands that snapshot, with a fresh MotionCost, to MotionTween for
 * the cross-fade calls.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Motion {

    public struct MotionCost {

        /// <summary>
        /// Scales velocities to the displacement over one 1/30 s step before they are compared.
        /// </summary>
        private const float ONE_OF_30 = 1f / 30;

        public float RootMotionFactor;
        public float RootRotationFactor;
        public float RootVelocityFactor;
        public float BoneMotionFactor;
        public float BoneRotationFactor;
        public float BonePositionFactor;

        /// <summary>
        /// Euclidean distance between the two vectors; zero when they are equal.
        /// </summary>
        private float GenerateVelocityCost(Vector3 frameVelocity, Vector3 currentVelocity) {
            return (currentVelocity - frameVelocity).magnitude;
        }

        private float GeneratePositionCost(Vector3 frameLocalPosition, Vector3 currentLocalPosition) {
            return (currentLocalPosition - frameLocalPosition).magnitude;
        }

        /// <summary>
        /// For unit vectors the cost runs from 0 to 2: the same facing gives 1 − 1 = 0,
        /// perpendicular gives 1, and opposite gives 1 − (−1) = 2.
        /// </summary>
        private float GenerateRotationCost(Vector3 frameForward, Vector3 currentForward) {
            return (1f - Vector3.Dot(currentForward, frameForward));
        }

        public float GenerateRootCost(MotionData frame, MotionData current) {
            var rotationCost = GenerateRotationCost(frame.Forward, current.Forward) * RootRotationFactor;
            // Example: velocities (3,0,0) and (0,0,0) end up 0.1 apart, so with every factor at 1
            // and equal facing the root cost is 0.1.
            var velocityCost = GenerateVelocityCost(frame.Velocity * ONE_OF_30, current.Velocity * ONE_OF_30) * RootVelocityFactor;
            return (rotationCost + velocityCost) * RootMotionFactor;
        }

        /// <summary>
        /// Uses the same facing term as the root, but the second term is the distance between local
        /// positions; Velocity is not read for bones.
        /// </summary>
        public float GenerateBoneCost(MotionData frame, MotionData current) {
            var rotationCost = GenerateRotationCost(frame.Forward, current.Forward) * BoneRotationFactor;
            var frameLocalPosition = frame.LocalPosition;
            var currentLocalPosition = current.LocalPosition;
            var positionCost = GeneratePositionCost(frameLocalPosition, currentLocalPosition) * BonePositionFactor;
            return (rotationCost + positionCost) * BoneMotionFactor;
        }
    }

    [RequireComponent(typeof(Animator))]
    public class MotionMatcher : MonoBehaviour {

        /// <summary>
        /// Samples per second; the Min(10) floor caps the sampling interval at 0.1 s.
        /// </summary>
        [Min(10)]
        [SerializeField]
        private int _frameRate = 10;

        [Range(0,1)]
        [SerializeField]
        private float _rootMotionFactor = 1f;
        [Range(0, 1)]
        [SerializeField]
        private float _rootRotationFactor = 1f;
        [Range(0, 1)]
        [SerializeField]
        private float _rootVelocityFactor = 1f;
        [Range(0, 1)]
        [SerializeField]
        private float _boneMotionFactor = 1f;
        [Range(0, 1)]
        [SerializeField]
        private float _boneRotationFactor = 1f;
        [Range(0, 1)]
        [SerializeField]
        private float _bonePositionFactor = 1f;
        /// <summary>
        /// Bones handed to MotionTracker; their names are hashed to form the ids in BonesMap.
        /// </summary>
        [SerializeField]
        private Transform[] _bones;
        private string[] _bonesNames;
        private Transform[] _transforms;
        private MotionTween _motionTween;
        private MotionTracker _motionTracker;
        private Animator _animator;
        private WaitForSeconds _waitForSeconds;

        /// <summary>
        /// Init must run first, since the tracking coroutine updates the tracker that Init creates.
        /// </summary>
        protected void Start() {

            Init();
            StartMotionTracking();
        }

        private void Init() {

            _animator = GetComponent<Animator>();
            _motionTween = MotionTween.Get(_animator);
            _transforms = _animator.transform.GetComponentsInChildren<Transform>();
            // There is one frame slot for the root and for each bone, so every sample goes to
            // index 0 and replaces the previous one.
            _motionTracker = new MotionTracker(_animator, _bones, 1);
        }

        private void StartMotionTracking() {

            // Example: a _frameRate of 10 gives 0.1 s between samples.
            var deltaTime = 1f / _frameRate;
            // Created once and reused by every tracking step.
            _waitForSeconds = new WaitForSeconds(deltaTime);
            StartCoroutine(MotionTracking(deltaTime));
        }

        private IEnumerator MotionTracking(float deltaTime) {

            yield return _waitForSeconds;
            _motionTracker.Update(0);
            // Each step waits, samples, and then starts a new coroutine instead of looping, so
            // sampling repeats until this behaviour's coroutines stop.
            StartCoroutine(MotionTracking(deltaTime));
        }

        /// <summary>
        /// A plain Animator cross-fade whose duration is in seconds, not normalized time; it does
        /// not consult the tracked motion.
        /// </summary>
        public void CrossFade(string state, float seconds) {
            _animator.CrossFadeInFixedTime(state, seconds);
        }

        public void CrossFade(int stateHash, float seconds) {
            _animator.CrossFadeInFixedTime(stateHash, seconds);
        }

        /// <summary>
        /// Passes MotionTween the tracker's latest root and bone snapshots, the bone id order, a
        /// MotionCost copied from the inspector factors and the candidate states.
        /// </summary>
        public void RuntimeCrossFade(string[] statesNames,int layerIndex) {
            _motionTween.RuntimeCrossFade(_animator, _motionTracker.RootData, _motionTracker.FramesData, _motionTracker.BonesMap,
                new MotionCost { 
                    RootMotionFactor = _rootMotionFactor,
                    RootRotationFactor = _rootRotationFactor,
                    RootVelocityFactor = _rootVelocityFactor,
                    BoneMotionFactor = _boneMotionFactor,
                    BoneRotationFactor = _boneRotationFactor,
                    BonePositionFactor = _bonePositionFactor,
                }, statesNames, layerIndex);
        }

        /// <summary>
        /// Takes the same arguments as RuntimeCrossFade but calls MotionTween's cached variant.
        /// </summary>
        public void CachedCrossFade(string[] statesNames, int layerIndex) {
            _motionTween.CachedCrossFade(_animator, _motionTracker.RootData, _motionTracker.FramesData, _motionTracker.BonesMap,
                new MotionCost {
                    RootMotionFactor = _rootMotionFactor,
                    RootRotationFactor = _rootRotationFactor,
                    RootVelocityFactor = _rootVelocityFactor,
                    BoneMotionFactor = _boneMotionFactor,
                    BoneRotationFactor = _boneRotationFactor,
                    BonePositionFactor = _bonePositionFactor,
                }, statesNames, layerIndex);
        }

        /// <summary>
        /// Overload that takes state name hashes instead of names.
        /// </summary>
        public void RuntimeCrossFade(int[] statesNamesHashes, int layerIndex) {
            _motionTween.RuntimeCrossFade(_animator, _motionTracker.RootData, _motionTracker.FramesData, _motionTracker.BonesMap,
               new MotionCost {
                   RootMotionFactor = _rootMotionFactor,
                   RootRotationFactor = _rootRotationFactor,
                   RootVelocityFactor = _rootVelocityFactor,
                   BoneMotionFactor = _boneMotionFactor,
                   BoneRotationFactor = _boneRotationFactor,
                   BonePositionFactor = _bonePositionFactor,
               }, statesNamesHashes, layerIndex);
        }

        /// <summary>
        /// Hash overload of the cached variant.
        /// </summary>
        public void CachedCrossFade(int[] statesNamesHashes, int layerIndex) {
            _motionTween.CachedCrossFade(_animator, _motionTracker.RootData, _motionTracker.FramesData, _motionTracker.BonesMap, 
                new MotionCost {
                    RootMotionFactor = _rootMotionFactor,
                    RootRotationFactor = _rootRotationFactor,
                    RootVelocityFactor = _rootVelocityFactor,
                    BoneMotionFactor = _boneMotionFactor,
                    BoneRotationFactor = _boneRotationFactor,
                    BonePositionFactor = _bonePositionFactor,
                }, statesNamesHashes, layerIndex);
        }
    }
}
