/*
 * Declares eight serializable parameter classes for the GrenadeBulletActiveSkill type, each
 * deriving from Parameters and differing only in its name suffix: InstantiateModel, ReleaseModel,
 * ReduceEnergy, ResetCooldown, and the SetAim and SetLookAt true/false pairs. Every class stores
 * one Unity-serialized NGeneratedParam of that skill type and exposes it read-only through
 * PropertyInstance. Each class also fixes ShowUsePropertyInstance at true, so its
 * UsePropertyInstance passes through whatever the Parameters base reports. No class here holds any
 * other state or calls anything on the skill.
 */
namespace Engine.NGraph.Runtime.Generated
{
        /// <summary>
        /// System.Serializable lets Unity store instances of this class inline inside whatever
        /// serialized object owns them, which is what allows the private field below to persist
        /// with it.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_InstantiateModel_ : Parameters
        {
                /// <summary>
                /// SerializeField makes Unity save and load this private field. Unity matches saved
                /// data by field name, so renaming m_propertyInstance would drop values already
                /// stored for existing assets.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > m_propertyInstance;
                /// <summary>
                /// Returning a constant true means the gate checked in UsePropertyInstance is
                /// always open for this class.
                /// </summary>
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// The result is ShowUsePropertyInstance AND the base value. With Show fixed at
                /// true, base true gives true and base false gives false, so the base alone
                /// decides. If Show returned false, the &amp;&amp; would short-circuit and return
                /// false without reading the base.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// There is no setter, so code outside the class cannot replace the param through
                /// this property. The getter returns the stored field with no null check.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Mirrors the InstantiateModel class member for member; only the class name tells the two
        /// apart.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_ReleaseModel_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > m_propertyInstance;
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
                                // Evaluated left to right: the constant true from
                                // ShowUsePropertyInstance is read first, then the base value
                                // decides the result.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_ReduceEnergy_ : Parameters
        {
                /// <summary>
                /// Each class keeps its own private m_propertyInstance, so setting this one leaves
                /// every other class in the file untouched.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_ResetCooldown_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                // The value is a constant, so this override never depends on the
                                // serialized data of the instance.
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetAimTrue and SetAimFalse are separate classes with identical bodies. Neither stores a
        /// true or false value, so the distinction exists only in the class names.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_SetAimTrue_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_SetAimFalse_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// The same holds for the SetLookAtTrue and SetLookAtFalse pair: the bodies are identical
        /// and hold no boolean field of their own.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_SetLookAtTrue_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameCombatScriptsSkillsGrenadeBulletActiveSkill_Void_SetLookAtFalse_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill > PropertyInstance
                {
                        get
                        {
                                // Returns the stored NGeneratedParam unchanged. Its type argument
                                // pins it to GrenadeBulletActiveSkill, so a param for another type
                                // cannot be assigned here at compile time.
                                return m_propertyInstance;
                        }
                }
        }
}
