/*
 * A condition that scans for damageable targets around the agent and registers each one with its
 * ThreatManager as an aggro-range threat. It takes the target layer and target mask from the
 * character's settings config, switching to the confusion variants while the character is
 * confused. Before scanning, it can fail early when the agent is asleep or too far from the
 * player. It succeeds only when at least one threat was registered on this update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [TaskCategory("Target Selection")]
    public class GetEnemiesInRange : Conditional
    {
        [SerializeField] 
        private SharedFloat m_range = 20f;

        [SerializeField] 
        private bool m_enableThreatCollider = true;
        [SerializeField] 
        private bool m_usePlayerDistance = true;
        [SerializeField] 
        private float m_maxPlayerDistance = 30f;
        [SerializeField] 
        private float m_fov = 360f;
        [SerializeField] 
        private bool m_sleepCheck = false;
        [SerializeField] 
        private SharedBool m_sleeping;
        
        private AICharacterLogic m_characterLogic;
        private AISettingsConfig m_settingsConfig;
        private ThreatManager m_threatManager;
        /// <summary>
        /// Overlap results buffer; colliders past 64 in one scan are dropped.
        /// </summary>
        private Collider[] m_targetColliders = new Collider[64];

        public override void OnAwake()
        {
            m_threatManager = GetComponent<ThreatManager>();
            m_characterLogic = gameObject.GetComponent<AICharacterLogic>();
            // The settings config reference is cached once here and reused on every update.
            m_settingsConfig = m_characterLogic.Config.SettingsConfig;
        }
        
        public override void OnStart()
        {
            base.OnStart();
            
            // The player-distance limit is raised to at least the scan range, so the player cutoff
            // is never tighter than the scan radius. For example, a range of 40 with a limit of 30
            // makes the limit 40; the serialized field itself is changed.
            if (m_usePlayerDistance && m_maxPlayerDistance < m_range.Value)
            {
                m_maxPlayerDistance = m_range.Value;
            }
        }

        public override TaskStatus OnUpdate()
        {
            // With the sleep check on, a sleeping agent gathers no threats.
            if (m_sleepCheck && m_sleeping.Value)
            {
                return TaskStatus.Failure;
            }
            
            TargetBitMask ignoreMask = m_characterLogic.Confused ?
                m_settingsConfig.ConfusionTargetBitMask : m_settingsConfig.TargetBitMask;

            LayerMask layerMask = m_characterLogic.Confused
                ? m_settingsConfig.ConfusionTargetLayerMask
                : m_settingsConfig.TargetLayerMask;
            
            if (m_usePlayerDistance)
            {
                // When no player is found, the distance check is skipped and the scan goes ahead.
                if(Singleton<GameData>.Instance.TryGetPlayer(out GameObject player))
                {
                    // Squared distances are compared, so a limit of 30 becomes 900.
                    if (Vector3.SqrMagnitude(player.transform.position - transform.position) >
                        m_maxPlayerDistance * m_maxPlayerDistance)
                    {
                        return TaskStatus.Failure;
                    }
                }
            }
            
            int count = Physics.OverlapSphereNonAlloc(transform.position, m_range.Value, m_targetColliders, layerMask);
            int numThreat = 0;
            
            for (int i = 0; i < count; i++)
            {
                // Colliders on the agent's own transform are skipped.
                if (m_targetColliders[i].transform == transform)
                {
                    continue;
                }

                // Colliders with no BaseDamageable registered in the collider map are ignored.
                if (Map<Collider, BaseDamageable>.TryGetValue(m_targetColliders[i], out BaseDamageable threat))
                {
                    // A damageable counts only if the selected mask contains its target mask.
                    if (!ignoreMask.Contains(threat.TargetMask))
                    {
                        continue;
                    }
                
                    // Registration happens once per collider, so a damageable with several
                    // colliders in range is added and counted once for each of them.
                    m_threatManager.AddAggroRangeThreat(threat, m_enableThreatCollider);
                    numThreat++;
                }
            }

            if (numThreat <= 0)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
