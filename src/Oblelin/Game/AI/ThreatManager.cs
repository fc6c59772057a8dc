/*
 * Keeps a threat table for one character, keyed by the transform of each threatening object, with
 * an accumulated threat value per entry. Damage from an owner allowed by the current target mask
 * adds threat, and aggro-range checks add a fixed level. Entries leave when they are cleared,
 * reset or culled by distance, or when their damageable dies. When propagation is on, a trigger
 * callback object is switched on while the character is threatened, and it passes the most
 * threatening target to same-layer ThreatManagers that enter it. Each added entry notifies its
 * ThreatSource through OnThreatened, and each removal notifies it through OnNotThreatened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player.Base;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    public class ThreatManager : MonoBehaviour
    {
        private const int NON_WALKABLE_AREA_INDEX = 1;
        private static NonAllocRaycast NON_ALLOC = new NonAllocRaycast(64);
        /// <summary>
        /// Threat value given to propagated threats and aggro-range threats; it is added to the
        /// same totals as the damage amounts recorded by OnDamage.
        /// </summary>
        private const float THREAT_PROPAGATION_LEVEL = 1.0f;

        [SerializeField]
        private bool m_propagateThreat;
        [SerializeField]
        private TriggerCallback m_threatCallback;
        
        private BaseDamageable m_damageable;
        private int m_areaMask;
        /// <summary>
        /// Holds one entry per threatening transform; repeated threats from the same transform add
        /// to its Threat instead of creating new entries.
        /// </summary>
        private Dictionary<Transform, ThreatInfo> m_threats = new Dictionary<Transform, ThreatInfo>();
        /// <summary>
        /// Scratch list for CullThreatsByDistance, because entries cannot be removed from m_threats
        /// while it is being enumerated.
        /// </summary>
        private List<Transform> m_toBeRemoved = new List<Transform>();

        private BaseCharacterLogic m_character;
        private TargetBitMask m_targetBitMask;
        private TargetBitMask m_defaultTargetBitMask;
        private TargetBitMask m_confusedTargetMask;

        public Action OnThreatStart;
        public Action OnThreatCleared;

        public bool Threatened => m_threats.Count > 0;

        public BaseDamageable Damageable => m_damageable;

        public bool IgnoreThreat { get; set; } = false;

        private SphereCollider m_collider;

        private void Awake()
        {
            m_character = GetComponent<BaseCharacterLogic>();
            // Only AI characters get target masks from settings; for any other character the masks
            // keep their default values.
            if (m_character is AICharacterLogic aiCharacter)
            {
                var settings = aiCharacter.Config.SettingsConfig;
                m_targetBitMask = m_defaultTargetBitMask = settings.TargetBitMask;
                m_confusedTargetMask = settings.ConfusionTargetBitMask;    
            }

            if (m_propagateThreat)
            {
                // The collider's radius is the range used by DeathThreatPropagation, and that
                // method returns early unless propagation is enabled, just as this fetch is
                // skipped.
                m_collider = m_threatCallback.GetComponent<SphereCollider>();
            }
        }

        private void OnEnable()
        {
            if (m_propagateThreat)
            {
                m_threatCallback.OnEnter += OnThreatTriggered;
            }
            EventBus.WithContext(gameObject).AddListener<bool>(AICharacterEvents.ON_CONFUSION, OnConfusion);
        }

        private void OnDisable()
        {
            if (m_propagateThreat)
            {
                m_threatCallback.OnEnter -= OnThreatTriggered;
            }
            EventBus.WithContext(gameObject).RemoveListener<bool>(AICharacterEvents.ON_CONFUSION, OnConfusion);
        }

        private void OnConfusion(bool confused)
        {
            // Existing threats are dropped before the masks switch, so entries accepted under the
            // old mask do not linger.
            ClearThreats();
            m_targetBitMask = confused ? m_confusedTargetMask : m_defaultTargetBitMask;
        }

        private void OnThreatTriggered(Collider other)
        {
            // Only colliders on this object's own layer can receive propagated threat, and
            // managers marked IgnoreThreat are skipped.
            if (other.gameObject.layer != gameObject.layer)
                return;

            if (!Map<Collider, ThreatManager>.TryGetValue(other, out var threatManager) || threatManager.IgnoreThreat)
                return;
            // The receiver gets this manager's top target at level 1. If the table is empty this
            // passes null, which AddThreat rejects.
            threatManager.AddThreat(GetMostThreateningTarget(), THREAT_PROPAGATION_LEVEL, true);
        }

        void Start()
        {
            m_damageable = m_character.Damageable;
            // -1 has every bit set, so clearing bit 1 gives a mask of all navmesh areas except
            // index 1; GetClosestThreateningTarget uses this mask.
            m_areaMask = -1 & ~(1 << NON_WALKABLE_AREA_INDEX);
            if (m_damageable != null)
            {
                m_damageable.DamageEvent += OnDamage;
                m_damageable.DeathEvent += OnDeath;
            }
        }

        private void OnDamage(float damage, IDamageSource source)
        {
            if (source.Owner.IsNull())
                return;
            
            var damageable = source.Owner.Value.Damageable;
            if (m_targetBitMask.NotContains(damageable.TargetMask))
                return;

            // A character that is already dead and had no threats does not record the attacker
            // itself; instead it passes the attacker on to nearby managers.
            if (m_damageable.IsDead && m_threats.Count == 0)
            {
                DeathThreatPropagation(source.Owner.Value.transform);
                return;
            }
            // The damage amount becomes threat, so an attacker who deals 10 and then 5 ends with
            // Threat 15 for its transform.
            AddThreat(source.Owner.Value.transform, damage, true);
        }

        private void DeathThreatPropagation(Transform threat)
        {
            if (!m_propagateThreat)
                return;
            
            // Results are gathered in a static buffer of 64 shared by every ThreatManager, using
            // the propagation collider's radius and the character's own-target layer mask.
            NON_ALLOC.Clear();
            NON_ALLOC.SphereOverlap(transform.position, m_collider.radius, m_character.SettingsConfig.OwnTargetLayerMask);
            var slice = NON_ALLOC.Results;
            for (int i = 0; i < NON_ALLOC.Count; ++i)
            {
                if (Map<Collider, ThreatManager>.TryGetValue(slice[i].Collider, out var threatManager) && !threatManager.IgnoreThreat)
                {
                    threatManager.AddThreat(threat, THREAT_PROPAGATION_LEVEL, true);
                }
            }
        }

        private void OnDeath()
        {
            ClearThreats();
        }

        public void ClearThreats()
        {
            if (m_propagateThreat)
            {
                m_threatCallback.gameObject.SetActive(false);
            }
            // Before the table is emptied, each entry unsubscribes from its damageable's death and
            // tells its source that it no longer threatens this manager.
            foreach (var kvp in m_threats)
            {
                ThreatInfo threatInfo = kvp.Value;
                if (threatInfo.HasDamageable)
                {
                    threatInfo.Damageable.DeathOfEvent -= OnThreatDeath;
                }

                if (threatInfo.Source != null)
                {
                    threatInfo.Source.OnNotThreatened(this);
                }
            }
            m_threats.Clear();
            // OnThreatCleared fires on every call, even when the table was already empty.
            OnThreatCleared?.Invoke();
        }

        private void OnDestroy()
        {
            if (m_damageable != null)
            {
                m_damageable.DamageEvent -= OnDamage;
                m_damageable.DeathEvent -= OnDeath;
            }
            ClearThreats();
        }

        public Transform GetMostThreateningTarget()
        {
            // Starting at float.MinValue means any entry wins the first comparison. An empty table
            // returns null, and when threats are equal the earliest enumerated entry is kept.
            float max = float.MinValue;
            Transform found = null;
            foreach (var kvp in m_threats)
            {
                if (kvp.Value.Threat > max)
                {
                    max = kvp.Value.Threat;
                    found = kvp.Key;
                }
            }
            return found;
        }

        public float GetMaxThreatLevel()
        {
            // An empty table reports 0 here, while GetMostThreateningTarget reports null for the
            // same case.
            if (m_threats.Count == 0)
            {
                return 0;
            }
            float max = float.MinValue;
            foreach (var kvp in m_threats)
            {
                if (kvp.Value.Threat > max)
                {
                    max = kvp.Value.Threat;
                }
            }
            return max;
        }

        public Transform GetClosestThreateningTarget(bool navMeshCheck)
        {
            var position = transform.position;
            var smallestDistance = float.MaxValue;
            Transform found = null;
            foreach (var k in m_threats.Keys)
            {
                // With navMeshCheck set, a threat counts only if a navmesh point on an allowed
                // area lies within 1 unit of it. Squared distances give the same order without
                // square roots.
                if (!navMeshCheck || NavMesh.SamplePosition(k.position, out var closestNavMeshHit, 1.0f, m_areaMask))
                {
                    var dist = Vector3.SqrMagnitude(k.position - position);
                    if (dist < smallestDistance)
                    {
                        smallestDistance = dist;
                        found = k;
                    }
                }
            }
            return found;
        }

        public void ResetThreat(Transform threat)
        {
            // Removes one entry without firing OnThreatCleared; CullThreatsByDistance fires that
            // event itself after a batch of removals.
            if (m_threats.TryGetValue(threat, out var threatInfo))
            {
                if (threatInfo.Source != null)
                {
                    threatInfo.Source.OnNotThreatened(this);
                }
                if (threatInfo.HasDamageable)
                {
                    threatInfo.Damageable.DeathOfEvent -= OnThreatDeath;
                }
                m_threats.Remove(threat);
            }
        }

        private void AddNewThreat(Transform threat, float damage, ThreatSource source)
        {
            // Threats without a BaseDamageable are still recorded but get no death subscription,
            // so they leave only through reset, cull or clear.
            bool hadDamageable = threat.TryGetComponent(out BaseDamageable damageable);
            var info = new ThreatInfo
            {
                Transform = threat,
                HasDamageable = hadDamageable,
                Damageable = damageable,
                Source = source,
                Threat = damage,
            };
            if (info.HasDamageable)
            {
                info.Damageable.DeathOfEvent += OnThreatDeath;
            }
            m_threats[threat] = info;
            // OnThreatStart fires only when the table goes from empty to one entry, not for later
            // threats.
            if (m_threats.Count == 1)
            {
                OnThreatStart?.Invoke();
            }
        }

        //Only add when within aggro range
        public void AddAggroRangeThreat(BaseDamageable damageable, bool enableManager = true)
        {
            if (damageable == m_damageable)
            {
                return;
            }
            
            // The trigger callback is switched on only when this is the first threat and
            // enableManager is set.
            if (m_propagateThreat && enableManager && !Threatened)
            {
                m_threatCallback.gameObject.SetActive(true);
            }
            // A transform that is already known keeps its current threat; aggro range does not add
            // to it.
            if (!m_threats.ContainsKey(damageable.transform))
            {
                var source = damageable.GetComponent<ThreatSource>();
                if (source != null)
                {
                    source.OnThreatened(this);
                }
                var info = new ThreatInfo
                {
                    Transform = damageable.transform,
                    Damageable = damageable,
                    HasDamageable = true,
                    Source = source,
                    Threat = THREAT_PROPAGATION_LEVEL
                };
                m_threats.Add(damageable.transform, info);
                if (m_threats.Count == 1)
                {
                    OnThreatStart?.Invoke();
                }
                damageable.DeathOfEvent += OnThreatDeath;
            }
        }
        
        public void AddThreat(Transform threat, float damage, bool enableThreatCollider = true)
        {
            if (IgnoreThreat || threat == null || threat == transform)
            {
                return;
            }
            if (m_propagateThreat && enableThreatCollider && !m_threatCallback.gameObject.activeSelf)
            {
                m_threatCallback.gameObject.SetActive(true);
            }
            // Existing entries only accumulate. For a new entry, a ThreatSource is looked up on
            // the threat and notified before the entry is stored.
            if (m_threats.TryGetValue(threat, out var threatInfo))
            {
                threatInfo.Threat += damage;
            }
            else
            {
                var source = threat.GetComponent<ThreatSource>();
                if (source != null)
                {
                    source.OnThreatened(this);
                }
                AddNewThreat(threat, damage, source);
            }
        }

        public void AddThreat(Transform threat, ThreatSource source, float damage, bool enableThreatCollider = true)
        {
            if (IgnoreThreat || threat == null || threat == transform)
            {
                return;
            }
            if (m_propagateThreat && enableThreatCollider && !m_threatCallback.gameObject.activeSelf)
            {
                m_threatCallback.gameObject.SetActive(true);
            }
            if (m_threats.TryGetValue(threat, out var threatInfo))
            {
                threatInfo.Threat += damage;
            }
            else
            {
                // This overload takes the source from the caller and calls OnThreatened on it
                // directly for a new entry.
                source.OnThreatened(this);
                AddNewThreat(threat, damage, source);
            }
        }

        public void CullThreatsByDistance(float maxDistance)
        {
            m_toBeRemoved.Clear();
            foreach (var kvp in m_threats)
            {
                var threatInfo = kvp.Value;
                // An entry is marked for removal if its transform was destroyed, it is farther
                // away than maxDistance, or its damageable is dead.
                if (threatInfo.Transform == null || IsOutOfRange(threatInfo, maxDistance) || (threatInfo.HasDamageable && threatInfo.Damageable.IsDead))
                {
                    m_toBeRemoved.Add(threatInfo.Transform);
                }
            }
            if (m_toBeRemoved.Count > 0)
            {
                for (int i = 0; i < m_toBeRemoved.Count; i++)
                {
                    ResetThreat(m_toBeRemoved[i]);
                }
                // OnThreatCleared fires once for the whole batch, and only if removals happened
                // and the table ended empty.
                if (!Threatened)
                {
                    OnThreatCleared?.Invoke();
                }
            }
        }

        private void OnThreatDeath(BaseDamageable damageable)
        {
            // The handler unsubscribes first, so it runs at most once per death, even if no entry
            // is found for the transform.
            damageable.DeathOfEvent -= OnThreatDeath;
            if (m_threats.TryGetValue(damageable.transform, out var threatInfo))
            {
                if (threatInfo.Source != null)
                {
                    threatInfo.Source.OnNotThreatened(this);
                }
                m_threats.Remove(damageable.transform);
                if (!Threatened)
                {
                    OnThreatCleared?.Invoke();
                }
            }
        }

        private bool IsOutOfRange(ThreatInfo threatInfo, float maxDistance)
        {
            // Squared distances avoid a square root: a maxDistance of 5 compares against 25.
            return Vector3.SqrMagnitude(threatInfo.Transform.position - transform.position) > maxDistance * maxDistance;
        }
    }
}
