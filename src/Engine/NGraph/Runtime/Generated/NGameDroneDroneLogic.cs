/*
 * Declares two serializable parameter classes for Game.Drone.DroneLogic, suffixed WeaponAttack and
 * WeaponIdle. Each keeps one Unity-serialized NGeneratedParam of DroneLogic, exposed without a
 * setter through PropertyInstance. Each gates UsePropertyInstance on a ShowUsePropertyInstance
 * that is always true, which leaves the base value in charge.
 */
namespace Engine.NGraph.Runtime.Generated
{
        [System.Serializable]
        public class GameDroneDroneLogic_Void_WeaponAttack_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneLogic > m_propertyInstance;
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
                                // For example, base true gives true && true = true, and base false
                                // gives true && false = false.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Drone.DroneLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// The WeaponIdle suffix also appears on a SpringDroneCombatLogic class, but the two are
        /// unrelated types whose fields take different generic arguments.
        /// </summary>
        [System.Serializable]
        public class GameDroneDroneLogic_Void_WeaponIdle_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
