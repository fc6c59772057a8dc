/*
 * Registers the character with the NeighborManager singleton while enabled. Each Update it sends
 * its position and current velocity and asks for the units within m_neighborDistance. The manager
 * answers through OnNeighborUpdated, which copies those units into a persistent list owned by this
 * component, and Avoid and ResolvePlayerCollisions read only that list, so they use whatever the
 * latest answer was. The manager's index for this unit lives in m_index and is kept current
 * through the static OnIndexChange event. Steer only stores the velocity; this class never moves
 * the transform.
 */
using Oblelin.Engine;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// A character's entry in the NeighborManager: it publishes position and velocity each frame,
    /// receives the units around it, and from them gives separation and player push-back.
    /// </summary>
    public class SteeringLogic : MonoBehaviour, INeighborUpdatable
    {
        /// <summary>
        /// Starting capacity of the persistent neighbor list; CopyFrom grows it when more units
        /// arrive.
        /// </summary>
        private const int NEIGHBOR_CAPACITY = 64;

        [SerializeField] private float m_radius = 0.5f;
        /// <summary>
        /// Min keeps the divisor in IMass positive: mass 2 gives IMass 0.5, halving the push from
        /// ResolvePlayerCollisions.
        /// </summary>
        [SerializeField, Min(0.01f)] private float m_mass = 1f;
        [SerializeField] private float m_neighborDistance = 5f;
        /// <summary>
        /// Sent to the manager only at registration in OnEnable, so a later change needs a disable
        /// and enable to take effect.
        /// </summary>
        [SerializeField] private bool m_isPlayer;
        [SerializeField] private CollisionBitMask m_collisionLayer = new CollisionBitMask();
        [SerializeField] private CollisionBitMask m_collisionMask = new CollisionBitMask();
        [SerializeField] private Collider m_collider;

        /// <summary>
        /// -1 means not registered; OnEnable, Update and Remove all test for it.
        /// </summary>
        private short m_index = -1;
        private float3 m_velocity;
        /// <summary>
        /// Created in Awake and disposed in OnDestroy; Remove only clears it.
        /// </summary>
        private NativeList<SteeringUnit> m_neighbors;

        public float Radius => m_radius;
        /// <summary>
        /// Inverse mass: a heavier unit is pushed less.
        /// </summary>
        public float IMass => 1f / m_mass;
        public float3 Velocity => m_velocity;
        public CollisionBitMask CollisionMask => m_collisionMask;
        public Collider Collider => m_collider;
        /// <summary>
        /// The units found around this one on the last frame, this one included.
        /// </summary>
        public NativeList<SteeringUnit> Neighbors => m_neighbors;

        public CollisionBitMask CollisionLayer
        {
            get => m_collisionLayer;
            set
            {
                m_collisionLayer = value;
                // Forwards the new layer bits to the manager under the current index.
                Manager?.SetLayer(m_index, m_collisionLayer.Value);
            }
        }

        private static NeighborManager Manager => MonoSingleton<NeighborManager>.Instance;

        public static bool TryGet(Transform target, out SteeringLogic steering)
        {
            steering = null;
            // Looks only on the target's own GameObject; a null target gives false and a null
            // component.
            return target != null && target.TryGetComponent(out steering);
        }

        public static SteeringLogic Get(Transform target)
        {
            TryGet(target, out var steering);
            return steering;
        }

        public short GetIndex() => m_index;

        private void Awake()
        {
            m_neighbors = new NativeList<SteeringUnit>(NEIGHBOR_CAPACITY, Allocator.Persistent);
        }

        private void OnEnable()
        {
            var manager = Manager;
            // Skips registration when no manager instance exists, which leaves the unit inactive
            // until it is enabled again, or when the unit is already registered.
            if (manager == null || m_index != -1)
            {
                return;
            }

            m_index = manager.AddUnit(transform.position, m_velocity, m_radius, m_collisionLayer.Value);
            manager.SetPlayer(m_index, m_isPlayer);
            // Subscribed only after a successful registration; the event is static, so every unit
            // hears every renumbering.
            NeighborManager.OnIndexChange += OnIndexChange;
        }

        private void OnDisable()
        {
            Remove();
        }

        private void OnDestroy()
        {
            if (m_neighbors.IsCreated)
            {
                m_neighbors.Dispose();
            }
        }

        /// <summary>
        /// Takes the unit out of the neighbor manager, e.g. when the character dies.
        /// </summary>
        public void Remove()
        {
            // Unsubscribing an absent handler does nothing, so calling Remove directly and then
            // again from OnDisable is harmless.
            NeighborManager.OnIndexChange -= OnIndexChange;
            if (m_index != -1)
            {
                Manager?.RemoveUnit(m_index);
                m_index = -1;
            }
            // With the list empty, Avoid and ResolvePlayerCollisions return zero.
            m_neighbors.Clear();
        }

        private void Update()
        {
            var manager = Manager;
            if (manager == null || m_index == -1)
            {
                return;
            }

            manager.UpdateUnit(m_index, transform.position, m_velocity);
            // Results come back through OnNeighborUpdated, not as a return value.
            manager.GetNeighbors(transform.position, m_neighborDistance, this);
        }

        public void OnNeighborUpdated(NativeList<SteeringUnit> neighbors)
        {
            m_neighbors.CopyFrom(neighbors);
        }

        /// <summary>
        /// Sets the velocity on the ground plane; x maps to world x and y to world z.
        /// </summary>
        public void Steer(Vector2 velocity)
        {
            m_velocity = new float3(velocity.x, 0f, velocity.y);
        }

        public void SetObstacle(bool obstacle)
        {
            Manager?.SetObstacle(m_index, obstacle);
        }

        public void DisableCollisions()
        {
            Manager?.DisableCollisions(m_index, true);
        }

        public void EnableCollisions()
        {
            Manager?.DisableCollisions(m_index, false);
        }

        /// <summary>
        /// Separation from the other units closer than maxDistance, each pushing away more the
        /// nearer it is.
        /// </summary>
        public Vector3 Avoid(float maxDistance)
        {
            float3 position = transform.position;
            float3 separation = float3.zero;
            for (int i = 0; i < m_neighbors.Length; i++)
            {
                var other = m_neighbors[i];
                if (other.Index == m_index || other.DisableCollision)
                {
                    continue;
                }

                float3 away = position - other.Position;
                // Separation works on the ground plane only; height differences are ignored.
                away.y = 0;
                float distance = math.length(away);
                // Coincident units are skipped because the direction would divide by zero.
                if (distance <= 0f || distance >= maxDistance)
                {
                    continue;
                }

                // Linear falloff: with maxDistance 2 and distance 0.5, the unit direction is
                // weighted 1 - 0.25 = 0.75.
                separation += away / distance * (1f - distance / maxDistance);
            }
            return separation;
        }

        /// <summary>
        /// The velocity that pushes this unit out of the obstacle units it overlaps.
        /// </summary>
        public Vector3 ResolvePlayerCollisions()
        {
            float3 position = transform.position;
            position.y = 0;
            float3 push = float3.zero;
            for (int i = 0; i < m_neighbors.Length; i++)
            {
                var other = m_neighbors[i];
                if (other.Index == m_index || !other.Obstacle || other.DisableCollision)
                {
                    continue;
                }

                float3 otherPosition = other.Position;
                otherPosition.y = 0;
                float3 away = position - otherPosition;
                float distance = math.length(away);
                // A positive overlap means the circles intersect: radii 0.5 and 0.5 at distance
                // 0.8 overlap by 0.2.
                float overlap = m_radius + other.Radius - distance;
                if (distance <= 0f || overlap <= 0f)
                {
                    continue;
                }

                // With mass 2, that 0.2 overlap becomes a push of 0.1 along the away direction.
                push += away / distance * overlap * IMass;
            }
            return push;
        }

        private void OnIndexChange(short oldIndex, short newIndex)
        {
            // Only the unit holding oldIndex adopts newIndex; every other unit ignores the event.
            if (m_index == oldIndex)
            {
                m_index = newIndex;
            }
        }
    }
}
