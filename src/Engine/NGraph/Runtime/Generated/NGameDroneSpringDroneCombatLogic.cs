/*
 * Declares two serializable parameter classes for Game.Drone.SpringDroneCombatLogic, suffixed
 * Shoot and WeaponIdle. Each stores one Unity-serialized NGeneratedParam of that type behind a
 * getter-only PropertyInstance. Both return true from ShowUsePropertyInstance, so
 * UsePropertyInstance equals the Parameters base value.
 */
namespace Engine.NGraph.Runtime.Generated
{
        /// <summary>
        /// Shoot keeps no ammunition, target or timing field; its only data is the instance param.
        /// </summary>
        [System.Serializable]
        public class GameDroneSpringDroneCombatLogic_Void_Shoot_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneCombatLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneCombatLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Shares its suffix with the DroneLogic WeaponIdle class but targets
        /// SpringDroneCombatLogic, so the two are not interchangeable.
        /// </summary>
        [System.Serializable]
        public class GameDroneSpringDroneCombatLogic_Void_WeaponIdle_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneCombatLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneCombatLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
