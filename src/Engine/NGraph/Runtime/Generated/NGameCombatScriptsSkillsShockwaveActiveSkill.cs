/*
 * Declares three Parameters subclasses for ShockwaveActiveSkill, named for SetAimTrue,
 * SetLookAtTrue and Shoot, each storing only a Unity-serialized target NGeneratedParam. Each fixes
 * ShowUsePropertyInstance at true, so UsePropertyInstance mirrors the base class, and
 * PropertyInstance gives getter-only access to the stored target.
 */
namespace Engine.NGraph.Runtime.Generated
{
        /// <summary>
        /// SetAimTrue holder; the true in its name is not stored anywhere, because the class has no
        /// Boolean field.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsShockwaveActiveSkill_Void_SetAimTrue_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.ShockwaveActiveSkill > m_propertyInstance;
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
                                // Evaluates true && base.UsePropertyInstance: base true yields
                                // true and base false yields false, so the base class alone
                                // decides for this type.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.ShockwaveActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetLookAtTrue holder with the same layout as the one above; distinguishing them requires
        /// checking the type.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsShockwaveActiveSkill_Void_SetLookAtTrue_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.ShockwaveActiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.ShockwaveActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Shoot holder; the MinigunDroneLogic Shoot holder has the same members but a different
        /// type argument, so the two are not interchangeable.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsShockwaveActiveSkill_Void_Shoot_ : Parameters
        {
                /// <summary>
                /// Renaming this field breaks loading of values Unity saved under
                /// m_propertyInstance.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.ShockwaveActiveSkill > m_propertyInstance;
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
                /// Getter only; callers can read the stored target but cannot replace it through
                /// this property.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Skills.ShockwaveActiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
