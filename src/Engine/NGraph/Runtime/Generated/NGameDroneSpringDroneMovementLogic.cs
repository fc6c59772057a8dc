/*
 * Declares four serializable parameter classes for Game.Drone.SpringDroneMovementLogic, suffixed
 * MoveFollow, MovePatrol, MoveCommunicator and GoTo. These are the same suffixes used for
 * DroneMovementLogic, but bound to a different type. Each class wraps a single Unity-serialized
 * NGeneratedParam of SpringDroneMovementLogic and reads it out through PropertyInstance. Each
 * overrides ShowUsePropertyInstance to true, so UsePropertyInstance passes the Parameters base
 * value straight through.
 */
namespace Engine.NGraph.Runtime.Generated
{
        [System.Serializable]
        public class GameDroneSpringDroneMovementLogic_Void_MoveFollow_ : Parameters
        {
                /// <summary>
                /// Saved by name through SerializeField, so renaming this field breaks loading of
                /// data already stored for this class.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneMovementLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneMovementLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// MovePatrol holds no waypoint list; its only field is the instance param.
        /// </summary>
        [System.Serializable]
        public class GameDroneSpringDroneMovementLogic_Void_MovePatrol_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneMovementLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneMovementLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameDroneSpringDroneMovementLogic_Void_MoveCommunicator_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneMovementLogic > m_propertyInstance;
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
                                // Worked case: ShowUsePropertyInstance is true, so base true
                                // yields true and base false yields false.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Drone.SpringDroneMovementLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// GoTo carries no destination of its own; only the typed instance param is stored.
        /// </summary>
        [System.Serializable]
        public class GameDroneSpringDroneMovementLogic_Void_GoTo_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneMovementLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneMovementLogic > PropertyInstance
                {
                        get
                        {
                                // Returns the serialized field as stored, with no null check, so
                                // callers get whatever value was deserialized, including an
                                // unassigned one.
                                return m_propertyInstance;
                        }
                }
        }
}
