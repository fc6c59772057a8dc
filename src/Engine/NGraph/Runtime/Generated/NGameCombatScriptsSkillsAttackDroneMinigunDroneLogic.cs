/*
 * Declares three Parameters subclasses with identical members. Each stores a Unity-serialized
 * NGeneratedParam that targets MinigunDroneLogic and exposes it through a getter-only
 * PropertyInstance. They differ only in type name, and none carries an argument field. Each fixes
 * ShowUsePropertyInstance at true, so its UsePropertyInstance mirrors the base class value.
 */
namespace Engine.NGraph.Runtime.Generated
{
        [System.Serializable]
        public class GameCombatScriptsSkillsAttackDroneMinigunDroneLogic_Void_UpdateState_ : Parameters
        {
                /// <summary>
                /// SerializeField makes Unity save this private field under its name; renaming it
                /// or changing its generic argument strands values saved earlier.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// With ShowUsePropertyInstance fixed at true, the &amp;&amp; reduces to the base
                /// value: base true gives true, and base false gives false. Since the left side is
                /// true, the base getter runs on every read.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Same members as the UpdateState holder; only the type name differs, so anything that
        /// must tell the two apart has to go by type.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsAttackDroneMinigunDroneLogic_Void_Shoot_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Its PropertyInstance has no setter, so code outside the class can read the stored target
        /// here but cannot assign it through this property.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsSkillsAttackDroneMinigunDroneLogic_Void_WeaponIdle_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Skills.AttackDrone.MinigunDroneLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
