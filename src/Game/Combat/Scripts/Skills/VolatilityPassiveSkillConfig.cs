using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;
using UnityEngine.Assertions;

namespace Game.Combat.Scripts.Skills
{
    /// <summary>
    /// Settings asset for a passive that holds a damage dealer, an explosion effect and a sound
    /// event. The skill it builds is VolatilityPassiveSkill.
    /// </summary>
    [CreateAssetMenu(fileName = "VolatilityPassiveSkillConfig", menuName = "Skills/Passive/VolatilityPassiveSkillConfig")]
    public class VolatilityPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;
        
        [SerializeField]
        private SelfManagedVfxNullable m_explosionEffect;

        [SerializeField]
        private AK.Wwise.Event m_explosionEvent;

        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        public SelfManagedVfxNullable ExplosionEffect => m_explosionEffect;

        public AK.Wwise.Event ExplosionEvent => m_explosionEvent;

        public override BaseSkill Create()
        {
            return new VolatilityPassiveSkill(this);
        }
    }
}
