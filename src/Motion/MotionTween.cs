/*
 * Chooses which animator state, and which point in it, to cross-fade to so that the new motion
 * best matches the current pose. Get builds one hidden clone of a prototype Animator per
 * controller hash, stripped down to renderers, transforms and its own Animator, with a MotionTween
 * added to it; the crossfade methods run on that clone. Each candidate state is played on the
 * clone at 30 samples per second into a MotionClip, which is either cached statically per
 * controller, layer and state or resampled with the live animator's parameters on every call. A
 * bisection over each clip's frames scores them with the supplied MotionCost against element 0 of
 * the given root and bone data, and the lowest-cost state and frame are passed to
 * Animator.CrossFade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debugging;
using General.DataStructures;

namespace Motion
{
    [RequireComponent(typeof(Animator))]
    public class MotionTween : MonoBehaviour
    {
        private const int SAMPLING_FRAME_RATE      = 30;
        /// <summary>
        /// One sampling step, about 0.0333 seconds.
        /// </summary>
        private const float SAMPLE_DELTA_TIME      = 1.0f / SAMPLING_FRAME_RATE;
        /// <summary>
        /// Frames added to the best matched frame before it becomes the crossfade start time.
        /// </summary>
        private const float TIME_OFFSET_FRAME_OFFSET = 2.0f;
        /// <summary>
        /// Passed as CrossFade's transition duration, which Unity reads as a fraction of the
        /// state's length.
        /// </summary>
        private const float TRANSITION_DURATION    = 0.13333334f;
        
        /// <summary>
        /// Sampled clips shared by all clones, keyed by GetSampleHashCode; the code here only adds
        /// entries, from CachedCrossFade.
        /// </summary>
        private static IDictionary<int, MotionClip> _samples;
        /// <summary>
        /// Maps a controller hash to its clone's component; Get fills it and OnDestroy removes the
        /// entry.
        /// </summary>
        private static IDictionary<int, MotionTween> _registry;

        private Animator _animator;
        private Transform[] _transforms;
        private Renderer[] _renderers;
        /// <summary>
        /// Transforms keyed by the hash code of their name; the runtime path uses it to find the
        /// bones it tracks.
        /// </summary>
        private IDictionary<int, Transform> _transformsMap;

        private int _hashCode;

        static MotionTween() 
        {
            _samples = new Dictionary<int, MotionClip>();
            _registry = new Dictionary<int, MotionTween>();
        }

        private void OnDestroy() 
        {
            // Once the clone is destroyed, the next Get for its controller builds a new one.
            _registry.Remove(_hashCode);
        }

        /// <summary>
        /// Animators whose controllers give the same hash share one clone; the first call
        /// instantiates it and later calls return it.
        /// </summary>
        public static MotionTween Get(Animator prototype)
        {
            var hashCode = prototype.runtimeAnimatorController.GetHashCode();
            if (_registry.ContainsKey(hashCode))
                return _registry[hashCode];

            var motionTween = Factory(prototype, hashCode);

            _registry[hashCode] = motionTween;

            return motionTween;
        }

        /// <summary>
        /// Returns the controller hash the clone was built for, which is part of every sample cache
        /// key.
        /// </summary>
        public override int GetHashCode()
        {
            return _hashCode;
        }

        private int GetSampleHashCode(int layerIndex, int stateNameHash)
        {
            // Joins controller hash, layer and state hash into text such as "123-0-456" and hashes
            // that.
            var key = $"{_hashCode.ToString()}-{layerIndex}-{stateNameHash.ToString()}";
            return key.GetHashCode();
        }

        private float EvaluateSample(MotionClip sample, IReadOnlyList<MotionData> rootData, IDictionary<int, MotionData[]> bonesData, 
            IReadOnlyList<int> hashMap, MotionCost costGenerator, out int bestFrameIndex)
        {
            bestFrameIndex = BinarySearch(sample, rootData, bonesData, hashMap, costGenerator, out float cost);
            return cost;
        }

        /// <summary>
        /// Compares frame frameIndex of the sample with element 0 of the test data, adding the root
        /// cost to one bone cost per hash in hashMap; each hash must be a key in both the sample's
        /// FramesData and bonesData.
        /// </summary>
        private float FrameCost(int frameIndex, MotionClip sample, IReadOnlyList<MotionData> rootData, IDictionary<int, MotionData[]> bonesData, IReadOnlyList<int> hashMap, MotionCost costGenerator)
        {
            var referenceRootData = sample.RootData[frameIndex];
            var testRootData = rootData[0];
            var referenceBonesData = sample.FramesData;
            
            var rootCost = costGenerator.GenerateRootCost(referenceRootData, testRootData);

            var bonesCost = 0.0f;
            foreach (var boneHash in hashMap)
            {
                var referenceBoneData = referenceBonesData[boneHash][frameIndex];
                var testBoneData = bonesData[boneHash][0];
                bonesCost += costGenerator.GenerateBoneCost(referenceBoneData, testBoneData);
            }

            var frameCost = rootCost + bonesCost;
            return frameCost;
        }

        /// <summary>
        /// Frame 0 is never scored because lower starts at 1. Each step scores both ends, keeps the
        /// cheaper end as candidate and moves the other end to the midpoint, until the ends are at
        /// most one apart; ties keep the higher end. With 10 frames the ends start at 1 and 9; if
        /// frame 1 is cheaper, higher becomes 5 and the next step scores 1 and 5. Only visited ends
        /// are scored, so the result is the cheaper end of the last step.
        /// </summary>
        private int BinarySearch(MotionClip sample, IReadOnlyList<MotionData> rootData, IDictionary<int, MotionData[]> bonesData, IReadOnlyList<int> hashMap, MotionCost costGenerator, out float bestCost)
        {
            int lower = 1;
            int higher = sample.FramesCount - 1;
            int candidate = 0;

            int middle = Mathf.CeilToInt((lower + higher) * 0.5f);

            float lowerCost = FrameCost(lower, sample, rootData, bonesData, hashMap, costGenerator);
            float higherCost = FrameCost(higher, sample, rootData, bonesData, hashMap, costGenerator);

            if (lowerCost < higherCost)
            {
                bestCost = lowerCost;
                candidate = lower;
                higher = middle;
            }
            else
            {
                bestCost = higherCost;
                candidate = higher;
                lower = middle;
            }

            int delta = higher - lower;
            while (delta > 1)
            {
                middle = Mathf.CeilToInt((lower + higher) * 0.5f);

                lowerCost = FrameCost(lower, sample, rootData, bonesData, hashMap, costGenerator);
                higherCost = FrameCost(higher, sample, rootData, bonesData, hashMap, costGenerator);

                if (lowerCost < higherCost)
                {
                    bestCost = lowerCost;
                    candidate = lower;
                    higher = middle;
                }
                else
                {
                    bestCost = higherCost;
                    candidate = higher;
                    lower = middle;
                }

                delta = higher - lower;
            }

            return candidate;
        }

        /// <summary>
        /// Ties between states go to the later one, because only a strictly higher cost is skipped.
        /// </summary>
        private void CrossFade(Animator animator, IReadOnlyList<MotionData> rootData, IDictionary<int, MotionData[]> bonesData, IReadOnlyList<int> hashMap, 
            MotionCost costGenerator, IReadOnlyList<MotionClip> samples, IReadOnlyList<int> statesNamesHashes, int layerIndex)
        {
            int size = samples.Count;

            float bestCost = float.MaxValue;
            int bestFrame = 0;
            int bestState = 0;

            for (int i = 0; i < size; i++)
            {
                var sample = samples[i];

                var cost = EvaluateSample(sample, rootData, bonesData, hashMap, costGenerator, out int frameIndex);
                if (cost > bestCost)
                    continue;

                bestCost = cost;
                bestFrame = frameIndex;
                bestState = i;
            }

            var bestSample = samples[bestState];
            var bestStateNameHash = statesNamesHashes[bestState];
            // Converts the frame index to normalized time: frame 10 of a 31-frame clip gives (10 +
            // 2) / 30 = 0.4.
            var normalizedBestTime = (bestFrame + TIME_OFFSET_FRAME_OFFSET) / (bestSample.FramesCount - 1);

            animator.CrossFade(bestStateNameHash, TRANSITION_DURATION, layerIndex, normalizedBestTime);
        }

        /// <summary>
        /// Hashes the state names with Animator.StringToHash and hands them to the hash overload.
        /// </summary>
        public void CachedCrossFade(Animator animator, IReadOnlyList<MotionData> rootData, IDictionary<int, MotionData[]> bonesData, IReadOnlyList<int> hashMap, MotionCost costGenerator, IReadOnlyList<string> statesNames, int layerIndex)
        {
            int size = statesNames.Count;
            int[] statesNamesHashes = new int[size];

            for (int i = 0; i < size; i++)
            {
                var stateName = statesNames[i];
                statesNamesHashes[i] = Animator.StringToHash(stateName);
            }

            CachedCrossFade(animator, rootData, bonesData, hashMap, costGenerator, statesNamesHashes, layerIndex);
        }

        /// <summary>
        /// Each state is sampled on this clone the first time it is seen for this controller and
        /// layer, and the stored clip is reused afterwards; the live animator's parameters are not
        /// copied for these samples.
        /// </summary>
        public void CachedCrossFade(Animator animator, IReadOnlyList<MotionData> rootData, IDictionary<int, MotionData[]> bonesData, IReadOnlyList<int> hashMap, MotionCost costGenerator, IReadOnlyList<int> statesNamesHashes, int layerIndex)
        {
            int size = statesNamesHashes.Count;
            MotionClip[] samples = new MotionClip[size];

            for (int i = 0; i < size; i++)
            {
                var stateNameHash = statesNamesHashes[i];

                var sampleHashCode = GetSampleHashCode(layerIndex, stateNameHash);
                if (!_samples.ContainsKey(sampleHashCode))
                {
                    samples[i] = Sample(this, stateNameHash, layerIndex);
                    _samples.Add(sampleHashCode, samples[i]);
                }
                else
                    samples[i] = _samples[sampleHashCode];
            }

            CrossFade(animator, rootData, bonesData, hashMap, costGenerator, samples, statesNamesHashes, layerIndex);
        }

        public void RuntimeCrossFade(Animator animator, IReadOnlyList<MotionData> rootData,
            IDictionary<int, MotionData[]> bonesData, IReadOnlyList<int> hashMap,
            MotionCost costGenerator, string[] statesNames, int layerIndex)
        {
            int size = statesNames.Length;
            int[] statesNamesHashes = new int[size];

            for (int i = 0; i < size; i++)
            {
                var stateName = statesNames[i];
                statesNamesHashes[i] = Animator.StringToHash(stateName);
            }

            RuntimeCrossFade(animator, rootData, bonesData, hashMap, costGenerator, statesNamesHashes, layerIndex);
        }

        /// <summary>
        /// Resamples every state on each call, copying the live animator's parameters to the clone
        /// first and tracking only the bones in hashMap; nothing is cached.
        /// </summary>
        public void RuntimeCrossFade(Animator animator, IReadOnlyList<MotionData> rootData, IDictionary<int, MotionData[]> bonesData, 
            IReadOnlyList<int> hashMap, MotionCost costGenerator, int[] statesNamesHashes, int layerIndex)
        {
            int size = statesNamesHashes.Length;
            MotionClip[] samples = new MotionClip[size];

            for (int i = 0; i < size; i++)
            {
                var stateNameHash = statesNamesHashes[i];
                samples[i] = Sample(animator, this, hashMap, stateNameHash, layerIndex);
            }

            CrossFade(animator, rootData, bonesData, hashMap, costGenerator, samples, statesNamesHashes, layerIndex);
        }

        /// <summary>
        /// Copies Bool, Float and Int values by name hash; Trigger parameters fall through the
        /// switch and are not copied.
        /// </summary>
        private static void CopyParameters(Animator from, Animator to) 
        {
            foreach (var parameter in from.parameters) 
            {
                switch (parameter.type) 
                {
                    case AnimatorControllerParameterType.Bool:
                        to.SetBool(parameter.nameHash, from.GetBool(parameter.nameHash));
                        break;
                    case AnimatorControllerParameterType.Float:
                        to.SetFloat(parameter.nameHash, from.GetFloat(parameter.nameHash));
                        break;
                    case AnimatorControllerParameterType.Int:
                        to.SetInteger(parameter.nameHash, from.GetInteger(parameter.nameHash));
                        break;
                }
            }
        }

        /// <summary>
        /// Puts the clone at the origin with no rotation so that every sampling run starts from the
        /// same placement.
        /// </summary>
        private static void ResetTransform(Animator animator) {
            var animatorTransform = animator.transform;
            animatorTransform.position = Vector3.zero;
            animatorTransform.rotation = Quaternion.identity;
        }

        private static MotionTween FinalizeFactory(Animator animator, int hashCode)
        {
            // Speed 0 stops the clone from advancing on its own, so only the explicit Update calls
            // during sampling move it; fireEvents false keeps animation events from being sent.
            animator.speed = 0.0f;
            animator.fireEvents = false;

            var animatorObj = animator.gameObject;

            MotionTween motionTween = animatorObj.AddComponent<MotionTween>();

            // Exposes the full bone hierarchy as GameObjects so that the GetComponentsInChildren
            // call below finds every bone transform.
            AnimatorUtility.DeoptimizeTransformHierarchy(animatorObj);

            // Setup MotionTween
            motionTween._hashCode = hashCode;
            motionTween._animator = animator;
            motionTween._transforms = animatorObj.GetComponentsInChildren<Transform>();
            motionTween._renderers = animatorObj.GetComponentsInChildren<Renderer>();
            motionTween._transformsMap = new Dictionary<int, Transform>();

            // Empty material arrays keep the renderers in place while the clone draws with no
            // materials.
            foreach (var renderer in motionTween._renderers)
                renderer.materials = Array.Empty<Material>();
            
            int size = motionTween._transforms.Length;
            for (int i = 0; i < size; i++) {
                var transform = motionTween._transforms[i];
                // Duplicate names map to one key, and the last transform found wins.
                var name = $"{transform.name}";
                var hash = name.GetHashCode();
                motionTween._transformsMap[hash] = transform;
            }

            return motionTween;
        }

        /// <summary>
        /// Keeps Renderers, Transforms and the root Animator; everything else in the hierarchy,
        /// child Animators included, is destroyed at once, so it is gone before the MotionTween is
        /// added.
        /// </summary>
        private static void RemoveComponents(Animator animator) 
        {
            var components = animator.GetComponentsInChildren<Component>();
            foreach (var component in components) 
            {
                switch (component) 
                {
                    case Renderer _:
                    case Animator _ when component == (animator as Component):
                    case Transform _:
                        continue;
                    default:
                        DestroyImmediate(component);
                        break;
                }
            }
        }

        private static MotionTween Factory(Animator prototype, int hashCode)
        {
            var animator = Instantiate(prototype, Vector3.zero, Quaternion.identity);

            // Remove all useless Components
            RemoveComponents(animator);

            var motionTween = FinalizeFactory(animator, hashCode);
            return motionTween;
        }

        /// <summary>
        /// Plays the state from normalized time 0, with Update(0) so that the state info below
        /// already reports the new state, then steps 1/30 s per frame; a 1.0 s state gives 30
        /// frames and a 1.01 s state gives ceil(30.3) = 31.
        /// </summary>
        private static MotionClip Sample(MotionTween motionTween, int stateNameHash, int layer)
        {
            var animator = motionTween._animator;

            ResetTransform(animator);

            animator.speed = 1.0f;
            // Starts at the beginning of the state, so the frames begin at the clip's start.
            animator.Play(stateNameHash, layer, 0.0f);
            animator.Update(0.0f);

            var animatorStateInfo = animator.GetCurrentAnimatorStateInfo(layer);
            var duration = animatorStateInfo.length;
            var frameCount = Mathf.CeilToInt(SAMPLING_FRAME_RATE * duration);

            var transforms = motionTween._transforms;
            var motionTracker = new MotionTracker(animator, transforms, frameCount);

            // Fills indices 1 through frameCount - 1, each one step after the previous.
            for (int i = 1; i < frameCount; i++)
            {
                animator.Update(SAMPLE_DELTA_TIME);
                motionTracker.Update(i);
            }

            // Restores speed 0 so the clone stays frozen between samples.
            animator.speed = 0.0f;

            var motionClip = new MotionClip
            {
                FramesCount = frameCount,
                RootData = motionTracker.RootData,
                FramesData = motionTracker.FramesData
            };

            return motionClip;
        }

        /// <summary>
        /// Works like the cached sampler, but copies prototype's parameters into the clone first
        /// and tracks only the hashMap bones through the name-hash transform map.
        /// </summary>
        private static MotionClip Sample(Animator prototype, MotionTween motionTween, IReadOnlyList<int> hashMap, int stateNameHash, int layer)
        {
            var animator = motionTween._animator;

            CopyParameters(prototype, animator);
            ResetTransform(animator);

            animator.speed = 1.0f;
            animator.Play(stateNameHash, layer, 0.0f);
            animator.Update(0.0f);

            var animatorStateInfo = animator.GetCurrentAnimatorStateInfo(layer);
            var duration = animatorStateInfo.length;
            var frameCount = Mathf.CeilToInt(SAMPLING_FRAME_RATE * duration);

            var transformMap = motionTween._transformsMap;
            var motionTracker = new MotionTracker(animator, transformMap, hashMap, frameCount);

            for (int i = 1; i < frameCount; i++)
            {
                animator.Update(SAMPLE_DELTA_TIME);
                motionTracker.Update(i);
            }

            animator.speed = 0.0f;

            var motionClip = new MotionClip
            {
                FramesCount = frameCount,
                RootData = motionTracker.RootData,
                FramesData = motionTracker.FramesData
            };

            return motionClip;
        }
    }
}
