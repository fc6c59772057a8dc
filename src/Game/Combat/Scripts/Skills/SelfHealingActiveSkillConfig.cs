/*
 * Holds the tuning for the graph-driven heal and builds it through Create. It sets the graph the
 * skill runs, the flat heal amount, the effect prefab spawned for each heal and the sound posted
 * with it.
 */
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "SelfHealingActiveSkillConfig", menuName = "Skills/Active/SelfHealingActiveSkillConfig", order = 0)]
    public class SelfHealingActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField] private AK.Wwise.Event m_healingEvent;
        [SerializeField] private float m_healValue;
        [SerializeField] private GameObject m_vfxPrefab;
        /// <summary>
        /// Its EntryNode is cast to NNode when the processor starts.
        /// </summary>
        [SerializeField] private NGraphConfig m_graphConfig;

        public AK.Wwise.Event HealingEvent => m_healingEvent;
        public GameObject VfxPrefab => m_vfxPrefab;
        public NGraphConfig GraphConfig => m_graphConfig;
        public float HealValue => m_healValue;

        public override BaseSkill Create() => new SelfHealingActiveSkill(this);
    }
}
