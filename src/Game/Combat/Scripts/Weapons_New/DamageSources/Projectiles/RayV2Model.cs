/*
 * Fires a beam that resolves every hit at once. Init resets per-shot state and Handle casts a
 * sphere forward, raising CollisionEvent for each allowed hit or OutOfRangeEvent at maximum
 * distance. Init then starts a coroutine that animates the line renderer and VisualEffect toward
 * the head position. When the coroutine finishes, ParentRelease raises DestroyEvent and
 * ReleaseEvent so the owner can return the model to its pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.VFX;
using Map = General.DataStructures.Map<UnityEngine.Collider, Oblelin.Game.AI.BaseDamageable>;
using MapNullable = global::General.DataStructures.MapNullable<Game.General.Scripts.Player.Base.BaseCharacterLogic>;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class RayV2Model : BulletModel, IBulletV2Model, IReleasable<RayV2Model>
    {
        /// <summary>
        /// One static buffer of 32 results is shared by every ray, and Handle reads it
        /// synchronously.
        /// </summary>
        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new (MAX_COLLISION_COUNT);
        private static readonly int VFX_DURATION_A_HASH = Shader.PropertyToID("duration_a");
        private static readonly int VFX_DURATION_B_HASH = Shader.PropertyToID("duration_b");
        private static readonly int VFX_LENGTH_HASH = Shader.PropertyToID("length");
        private static readonly int VFX_CENTER_HASH = Shader.PropertyToID("center");
        private const int MAX_COLLISION_COUNT = 32;

        private RayData m_data;

        [SerializeField] private VisualEffect m_visualEffect;
        [SerializeField] private LineRenderer m_lineRenderer;
        
        [Min(0f)]
        [SerializeField] private float m_visualEffectDurationA;
        [Min(0f)]
        [SerializeField] private float m_visualEffectDurationB;
        [Min(0f)]
        [SerializeField] private float m_duration;

        [SerializeField] private AnimationCurve m_widthOverDistanceCurve = AnimationCurve.Constant(0f, 1f, 1f);
        [SerializeField] private AnimationCurve m_widthOverTimeCurve = AnimationCurve.Constant(0f, 1f, 1f);
        [SerializeField] private AnimationCurve m_headPositionCurve = AnimationCurve.Constant(0f, 1f, 1f);
        [SerializeField] private AnimationCurve m_tailPositionCurve = AnimationCurve.Constant(0f, 1f, 1f);

        /// <summary>
        /// Records the damageables hit during one shot so that several colliders on one target
        /// count once; Init clears it for reuse from the pool.
        /// </summary>
        private readonly HashSet<BaseDamageable> m_hits = new HashSet<BaseDamageable>();
        
        public event Action<IBulletV2Model, Vector3> OutOfRangeEvent;
        public event Action<IBulletV2Model> UpdateEvent;
        /// <summary>
        /// The handler returns the new collision count; with several subscribers, Invoke returns
        /// the last handler's value.
        /// </summary>
        public event Func<IBulletV2Model, Collider, Vector3, int> CollisionEvent;
        public event Action<IBulletV2Model> DestroyEvent;
        public event Action<RayV2Model> ReleaseEvent;

        public MapNullable Owner { get; set; }
        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }
        public Transform Transform => transform;
        public GameObject GameObject => gameObject;
        public int CollisionCount { get; private set; }
        public Vector3 StartPosition { get; private set; }
        public Vector3 HeadPosition { get; private set; }
        
        public void Init(BulletV2Config config)
        {
            m_hits.Clear();
            // The as cast yields null when the config's data is not RayData, and Handle then
            // dereferences it.
            m_data = config.Data as RayData;
            CollisionCount = 0;
            StartPosition = transform.position;
            // Hits and damage events are resolved before the first UpdateEvent and before the
            // visuals start.
            HeadPosition = Handle();
            UpdateEvent?.Invoke(this);
            StartCoroutine(Play(HeadPosition));
        }

        private IEnumerator Play(Vector3 targetPosition)
        {
            Vector3 startPosition = transform.position;
            Vector3 delta = targetPosition - startPosition;
            float distance = delta.magnitude;
            // The end point lies along Vector3.forward, measured from the origin rather than from
            // transform.position.
            Vector3 endPosition = Vector3.forward * distance;
            float duration = 0f;
            float factor = 1f / m_duration;

            m_visualEffect.SetFloat(VFX_DURATION_A_HASH, m_visualEffectDurationA);
            m_visualEffect.SetFloat(VFX_DURATION_B_HASH, m_visualEffectDurationB);
            m_visualEffect.SetFloat(VFX_LENGTH_HASH, distance);
            m_visualEffect.SetFloat(VFX_CENTER_HASH, distance * 0.5f);

            m_visualEffect.Play();

            m_lineRenderer.SetPosition(0, Vector3.zero);
            m_lineRenderer.SetPosition(1, Vector3.zero);
            m_lineRenderer.widthCurve = m_widthOverDistanceCurve;
            m_lineRenderer.enabled = true;

            // Example: with m_duration 0.5, factor is 2, so 0.25 seconds in, the curves are
            // evaluated at 0.5 to place the tail and head points.
            while (duration <= m_duration)
            {
                duration += Time.deltaTime;
                duration = Mathf.Clamp(value: duration, 0f, duration);
                float normalizedTime = duration * factor;
                float headFraction = m_headPositionCurve.Evaluate(normalizedTime);
                float tailFraction = m_tailPositionCurve.Evaluate(normalizedTime);
                float width = m_widthOverTimeCurve.Evaluate(normalizedTime);

                Vector3 headPoint = Vector3.Lerp(Vector3.zero, endPosition, headFraction);
                Vector3 tailPoint = Vector3.Lerp(Vector3.zero, endPosition, tailFraction);

                m_lineRenderer.widthMultiplier = width;
                m_lineRenderer.SetPosition(0, tailPoint);
                m_lineRenderer.SetPosition(1, headPoint);
                
                yield return null;
            }

            m_lineRenderer.enabled = false;
            
            // The elapsed time carries over from the beam loop. Example: with m_duration 0.3, A 1
            // and B 0.8, the line hides after about 0.3 seconds and the effect stops about 1
            // second after the start.
            float visualEffectDuration = Mathf.Max(m_visualEffectDurationA, m_visualEffectDurationB);
            while (duration <= visualEffectDuration)
            {
                duration += Time.deltaTime;
                yield return null;
            }

            m_visualEffect.Stop();
            ParentRelease();
        }

        private bool CanHit(Collider c)
        {
            // Exactly at the cap no collider may hit. A collider with no mapped damageable is
            // always allowed, and a mapped one is allowed once per damageable per shot.
            if (CollisionCount == m_data.MaxCollisionsCount)
            {
                return false;
            }
            
            return !Map.Contains(c) || m_hits.Add(Map.Get(c));
        }

        private Vector3 Handle()
        {
            Transform t = transform;
            Vector3 forward = t.forward;
            Vector3 position = t.position;

            float distance = m_data.MaxDistance;
            
            NON_ALLOC_RAYCAST.SphereOverlap(position, m_data.CollisionRadius, LayerMask);
            NON_ALLOC_RAYCAST.SphereCast(position, forward, m_data.CollisionRadius, distance, LayerMask);
            
            if (NON_ALLOC_RAYCAST.NotEmpty)
            {
                // Sorting orders the results before they are walked, so hits are visited in the
                // order produced by Sort.
                NON_ALLOC_RAYCAST.Sort();
            }

            // The count is read before Clear.
            int count = NON_ALLOC_RAYCAST.Count;
            NON_ALLOC_RAYCAST.Clear();
            
            Vector3 result = Vector3.zero;
            for (int i = 0; i < count; i++)
            {
                Collider c = NON_ALLOC_RAYCAST.Results[i].Collider;
                result = NON_ALLOC_RAYCAST.Results[i].Point;
                if (CanHit(c) && CollisionEvent != null)
                {
                    // The handler's return value replaces CollisionCount.
                    CollisionCount = CollisionEvent.Invoke(this, c, result);
                }

                if (CollisionCount >= m_data.MaxCollisionsCount)
                {
                    return result;
                }
            }
            
            // The beam stops short of max distance when it hit something and is one collision
            // below the cap; otherwise it fires OutOfRangeEvent at max distance.
            if(count > 0 && CollisionCount >= m_data.MaxCollisionsCount - 1)
            {
                return result;
            }

            // When no early return applies, the head is placed at full range and OutOfRangeEvent
            // reports that point.
            result = position + forward * m_data.MaxDistance;
            OutOfRangeEvent?.Invoke(this, result);
            return result;
        }

        private void ParentRelease()
        {
            UpdateEvent -= UpdateEvent;
            OutOfRangeEvent -= OutOfRangeEvent;
            CollisionEvent -= CollisionEvent;
            // DestroyEvent is raised before ReleaseEvent, so destroy listeners run before the pool
            // takes the model back.
            DestroyEvent?.Invoke(this);
            ReleaseEvent?.Invoke(this);
        }
    }
}
