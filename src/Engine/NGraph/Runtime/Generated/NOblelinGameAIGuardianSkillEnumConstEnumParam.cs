/*
 * Provides a serialized guardian skill enum constant that can also be read as an int through
 * IEnum. It also declares three serializable parameter containers for exposed skill-agent nodes.
 * Each container holds a serialized parameter that yields the GuardianAISkillAgent instance the
 * node acts on. Each also forces ShowUsePropertyInstance to true, so its UsePropertyInstance
 * follows whatever the base class reports.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameAIGuardianSkillEnumConstEnumParam : NConstGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum>, IEnum
    {
        [SerializeField] private Oblelin.Game.AI.GuardianSkillEnum m_value;
        
        
        
        public override Oblelin.Game.AI.GuardianSkillEnum GetValue(NProcessor processor)
        {
            return m_value;
        }
        /// <summary>
        /// Casts the enum to its underlying integer, so code that only knows IEnum can compare or
        /// store it; a member whose underlying value is 2 returns 2.
        /// </summary>
        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
    /// <summary>
    /// Container for the exposed node "GuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_SelectSkill_".
    /// </summary>
    [Serializable]
    public class OblelinGameAIGuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_SelectSkill_ : Parameters
    {
        /// <summary>
        /// Serialized source of the agent instance that this exposed node runs against.
        /// </summary>
        [SerializeField] NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> m_propertyInstance;
        protected override bool ShowUsePropertyInstance => true;
        /// <summary>
        /// Combines the forced-on flag with the base setting; ShowUsePropertyInstance is always
        /// true here, so the result equals base.UsePropertyInstance.
        /// </summary>
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;
        public NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Container for the exposed node "GuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_TrySelectShootComboSkill_".
    /// </summary>
    [Serializable]
    public class OblelinGameAIGuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_TrySelectShootComboSkill_ : Parameters
    {
        /// <summary>
        /// Serialized source of the agent instance that this exposed node runs against.
        /// </summary>
        [SerializeField] NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> m_propertyInstance;
        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;
        public NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> PropertyInstance => m_propertyInstance;
    }

    /// <summary>
    /// Container for the exposed node "GuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_DistanceBasedSelectSkill_".
    /// </summary>
    [Serializable]
    public class OblelinGameAIGuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_DistanceBasedSelectSkill_ : Parameters
    {
        /// <summary>
        /// Serialized source of the agent instance that this exposed node runs against.
        /// </summary>
        [SerializeField] NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> m_propertyInstance;
        protected override bool ShowUsePropertyInstance => true;
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;
        public NGeneratedParam<Oblelin.Game.AI.GuardianAISkillAgent> PropertyInstance => m_propertyInstance;
    }
}
