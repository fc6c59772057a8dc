/*
 * Declares four serializable parameter classes for Game.Drone.DroneMovementLogic, suffixed
 * MovePatrol, MoveFollow, MoveCommunicator and GoTo. Each stores a single Unity-serialized
 * NGeneratedParam of DroneMovementLogic and exposes it only through a getter.
 * ShowUsePropertyInstance is overridden to a constant true in all four classes, so
 * UsePropertyInstance equals the Parameters base value. None of the classes stores a target,
 * position or any other argument beyond that one param.
 */
namespace Engine.NGraph.Runtime.Generated
{
        /// <summary>
        /// The SpringDroneMovementLogic classes use the same four suffixes but a different type
        /// argument, so an instance of one cannot stand in for the other.
        /// </summary>
        [System.Serializable]
        public class GameDroneDroneMovementLogic_Void_MovePatrol_ : Parameters
        {
                /// <summary>
                /// Unity persists this private field by name. Keep the name m_propertyInstance
                /// stable, or saved MovePatrol parameters will no longer load into it.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneMovementLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneMovementLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameDroneDroneMovementLogic_Void_MoveFollow_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneMovementLogic > m_propertyInstance;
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
                                // && short-circuits: if ShowUsePropertyInstance were false,
                                // base.UsePropertyInstance would not be read at all.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Drone.DroneMovementLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameDroneDroneMovementLogic_Void_MoveCommunicator_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneMovementLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneMovementLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Despite the suffix, the class holds no destination value; its only data is the
        /// serialized instance param.
        /// </summary>
        [System.Serializable]
        public class GameDroneDroneMovementLogic_Void_GoTo_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneMovementLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneMovementLogic > PropertyInstance
                {
                        get
                        {
                                // A plain getter with no null check or caching; callers receive
                                // whatever Unity deserialized into the field.
                                return m_propertyInstance;
                        }
                }
        }
}
