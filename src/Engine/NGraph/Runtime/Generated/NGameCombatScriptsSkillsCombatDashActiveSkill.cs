/*
 * Declares eight Parameters subclasses that share one member layout, each holding a
 * Unity-serialized NGeneratedParam that targets CombatDashActiveSkill. Their names end in Explode,
 * Heal, SetStartPosition, SetAimFalse, SetLookAtTrue, ReverseDash, Dash and DashWithMovement, each
 * followed by a bare underscore, and none of them adds an argument field. In every class
 * ShowUsePropertyInstance returns true, so UsePropertyInstance passes base.UsePropertyInstance
 * through unchanged. PropertyInstance returns the stored field and has no setter.
 */
namespace Engine.NGraph.Runtime.Generated
{
        /// <summary>
        /// Serializable lets Unity write this object's fields into the asset or component that
        /// holds it as a field; without it, the nested values would not be saved.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsCombatDashActiveSkill_Void_Explode_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// The override requires Parameters to declare UsePropertyInstance as overridable,
                /// and the base.UsePropertyInstance call requires it to have a body there. Trace:
                /// base false gives true &amp;&amp; false, which is false.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Public getter only; PropertyInstance names the same value as the private field,
                /// without the m_ prefix.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Heal holder; identical to the Explode one, so code that distinguishes them must test the
        /// runtime type.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsCombatDashActiveSkill_Void_Heal_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // The left operand is the constant true from above, so the result
                                // equals base.UsePropertyInstance. A further subclass that
                                // overrode ShowUsePropertyInstance to return false would force
                                // false regardless of the base.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetStartPosition holder: despite the name, it carries no position field, and the only
        /// serialized value is the target instance.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsCombatDashActiveSkill_Void_SetStartPosition_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetAimFalse holder; the value false appears only in the type name, and there is no
        /// Boolean field to set.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsCombatDashActiveSkill_Void_SetAimFalse_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// Because ShowUsePropertyInstance is true, turning the switch off has to happen
                /// through base.UsePropertyInstance; for example, base false makes this false.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameCombatScriptsSkillsCombatDashActiveSkill_Void_SetLookAtTrue_ : Parameters
        {
                /// <summary>
                /// Stored under the name m_propertyInstance, as in the sibling classes; keeping the
                /// name unchanged keeps previously saved targets readable.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// ReverseDash holder with the same single target field; no direction or distance value is
        /// stored here.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsCombatDashActiveSkill_Void_ReverseDash_ : Parameters
        {
                /// <summary>
                /// The generic argument CombatDashActiveSkill fixes what this field can refer to;
                /// changing it alters what Unity expects when it reads data saved earlier.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Dash holder; its ShowUsePropertyInstance is protected, so only Parameters and types
        /// derived from it can read the constant true directly.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsCombatDashActiveSkill_Void_Dash_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Read-only view of the serialized target; the getter returns whatever
                /// m_propertyInstance currently holds, including its default if nothing has been
                /// assigned.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// DashWithMovement holder; unlike the SetWeaponState and SetModelActive classes for
        /// PistolWeapon, it stores no argument value, only the CombatDashActiveSkill target.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsCombatDashActiveSkill_Void_DashWithMovement_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // Same pass-through as the other classes here: the base value
                                // decides, since the left operand never changes in this class.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.CombatDashActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
