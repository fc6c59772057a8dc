/*
 * Declares eight Parameters subclasses for StickyGrenadeActiveSkill, one per name:
 * InstantiateModel, ReleaseModel, ReduceEnergy, ResetCooldown, SetAimTrue, SetAimFalse,
 * SetLookAtTrue and SetLookAtFalse. Each stores a single Unity-serialized NGeneratedParam for the
 * target and no argument fields, and exposes it through a getter-only PropertyInstance. Each also
 * pins ShowUsePropertyInstance at true, so UsePropertyInstance returns whatever the base class
 * reports. Paired names such as SetAimTrue and SetAimFalse are separate types with identical
 * members.
 */
namespace Engine.NGraph.Runtime.Generated
{
        /// <summary>
        /// InstantiateModel holder; it carries no model reference or prefab field, only the target
        /// skill instance.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_InstantiateModel_ : Parameters
        {
                /// <summary>
                /// Saved by Unity under this exact field name through SerializeField, even though
                /// it is private.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// The override replaces the base getter for this type yet still reads it: the
                /// result is true &amp;&amp; the base value, so base true gives true.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// ReleaseModel holder; it pairs by name with InstantiateModel above but shares nothing
        /// with it in code beyond the common layout.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_ReleaseModel_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > m_propertyInstance;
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
                /// Exposes the target typed as NGeneratedParam&lt;StickyGrenadeActiveSkill&gt;, so
                /// callers get the wrapper rather than the skill itself.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// ReduceEnergy holder; no amount field exists, so nothing here decides how much energy is
        /// involved.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_ReduceEnergy_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > m_propertyInstance;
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
                                // Since the left operand is true in this class, the && never
                                // short-circuits, and base.UsePropertyInstance is read each time.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// ResetCooldown holder with the standard single target field.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_ResetCooldown_ : Parameters
        {
                /// <summary>
                /// Holds the target inside an NGeneratedParam wrapper rather than as a direct
                /// StickyGrenadeActiveSkill field.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > m_propertyInstance;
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
                /// Returns the private field unchanged; there is no lazy creation, so an unassigned
                /// field reads back as its default.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetAimTrue holder for StickyGrenadeActiveSkill; it has the same members as the
        /// ShockwaveActiveSkill SetAimTrue holder, but the NGeneratedParam type argument differs.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_SetAimTrue_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > m_propertyInstance;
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
                                // Reads true && base.UsePropertyInstance, so to disable the target
                                // instance for this object, the base value must be false.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetAimFalse holder; the boolean lives only in the type name, so choosing true or false
        /// means choosing this class or its SetAimTrue sibling.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_SetAimFalse_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                // Constant true. ShowUsePropertyInstance is protected, so
                                // Parameters and its subclasses read it, and a subclass of this
                                // class could override it again because the class is not sealed.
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetLookAtTrue holder; its sibling SetLookAtFalse below has the same members.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_SetLookAtTrue_ : Parameters
        {
                /// <summary>
                /// Private and serialized; other code reads it through PropertyInstance.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > m_propertyInstance;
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
                                // Pass-through: with the left side fixed at true, base true gives
                                // true and base false gives false.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetLookAtFalse holder, the last type in this namespace block, again with only the target
        /// field.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsStickyGrenadeActiveSkill_Void_SetLookAtFalse_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > m_propertyInstance;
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
                /// Public read path for the serialized target; writing it goes through the private
                /// field.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
