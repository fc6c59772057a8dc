/*
 * Four serializable Parameters classes that differ only in their names. Each holds a serialized
 * NGeneratedParam of BandaidStashPassiveSkill and exposes it as PropertyInstance. Each class fixes
 * ShowUsePropertyInstance to true, so its UsePropertyInstance always equals what the base
 * Parameters class reports. The class names pair the skill with DropBandaid, OnPowerRollBegin,
 * OnPowerRollEnd and SkillEnded.
 */
namespace Engine.NGraph.Runtime.Generated
{
        /// <summary>
        /// Serializable lets Unity store instances of this class inline inside a serialized object.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsBandaidStashPassiveSkill_Void_DropBandaid_ : Parameters
        {
                /// <summary>
                /// Unity serializes this private field; other code reaches it only through
                /// PropertyInstance.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill > m_propertyInstance;
                /// <summary>
                /// Always true, which turns the first operand of UsePropertyInstance into a
                /// constant.
                /// </summary>
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// With ShowUsePropertyInstance fixed at true, the &amp;&amp; never short-circuits,
                /// so the result is exactly base.UsePropertyInstance.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Read-only access to the serialized wrapper; there is no setter.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Same shape as the DropBandaid class above; only the name differs.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsBandaidStashPassiveSkill_Void_OnPowerRollBegin_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Same shape as the DropBandaid class; only the name differs.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsBandaidStashPassiveSkill_Void_OnPowerRollEnd_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Same shape as the DropBandaid class; only the name differs.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsBandaidStashPassiveSkill_Void_SkillEnded_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
