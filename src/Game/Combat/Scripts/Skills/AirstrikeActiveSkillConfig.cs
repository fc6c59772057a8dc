/*
 * Asset that holds the airstrike tuning: raycast layers, optional explosion effect, audio event,
 * damage delay and the field damage source config. Create builds an AirstrikeActiveSkill bound to
 * this asset.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "AirstrikeActiveSkillConfig", menuName = "Skills/Active/AirstrikeActiveSkillConfig")]
    public class AirstrikeActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField]
        private LayerMask m_raycastLayerMask = default;

        [SerializeField]
        private SelfManagedVfxNullable m_explosionVfx = default;

        [SerializeField]
        private AK.Wwise.Event m_startEvent = default;

        /// <summary>
        /// Seconds the skill's coroutine waits between firing and spawning the damage source. The
        /// explosion effect and sound do not wait for it.
        /// </summary>
        [SerializeField]
        private float m_damageDelay = default;

        [SerializeField]
        private FieldDamageSourceConfig m_damageSourceConfig = default;

        public LayerMask RaycastLayerMask => m_raycastLayerMask;
        public AK.Wwise.Event StartEvent => m_startEvent;
        public SelfManagedVfxNullable ExplosionVfx => m_explosionVfx;
        public float DamageDelay => m_damageDelay;
        public FieldDamageSourceConfig DamageSourceConfig => m_damageSourceConfig;

        public override BaseSkill Create()
        {
            return new AirstrikeActiveSkill(this);
        }
    }
}
