/*
 * ScriptableObject asset, created from the Skills/Passive menu, that holds the chance, the damage
 * dealer, the VFX and the sound for BiohazardPassiveSkill.
 */
using Oblelin.Engine.General.Runtime;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(BiohazardPassiveSkillConfig), menuName = "Skills/Passive/" + nameof(BiohazardPassiveSkillConfig), order = 0)]
    public class BiohazardPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// The inspector clamps this only from below at 0. RandomExecuteUtils.ShouldExecute decides
        /// how the value is read as a chance.
        /// </summary>
        [SerializeField][Min(0)] private float m_explodeChance;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField] private SelfManagedVfxNullable m_explodeVfx;
        [SerializeField] private AK.Wwise.Event m_explosionEvent;
        /// <summary>
        /// BiohazardPassiveSkill posts this public field when an explosion plays.
        /// </summary>
        public AK.Wwise.Event ExplosionEvent;
        
        public float ExplodeChance => m_explodeChance;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public SelfManagedVfxNullable ExplodeVfx => m_explodeVfx;
        
        /// <summary>
        /// Each call returns a new skill instance that shares this config.
        /// </summary>
        public override BaseSkill Create()
        {
            return new BiohazardPassiveSkill(this);
        }
    }
}
