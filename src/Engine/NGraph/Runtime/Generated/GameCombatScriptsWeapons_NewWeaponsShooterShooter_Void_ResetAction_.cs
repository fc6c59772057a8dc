/*
 * Keeps one Unity-serialized NGeneratedParam typed to Shooter inside a Parameters subclass, and
 * hands it out through a getter-only PropertyInstance. ShowUsePropertyInstance is pinned to true,
 * so UsePropertyInstance returns exactly what the base class reports.
 */
namespace Engine.NGraph.Runtime.Generated
{
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsShooterShooter_Void_ResetAction_ : Parameters
        {
                /// <summary>
                /// Unity stores this private field under its name, so renaming it or changing its
                /// type loses values already saved.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Shooter.Shooter > m_propertyInstance;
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
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Shooter.Shooter > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
