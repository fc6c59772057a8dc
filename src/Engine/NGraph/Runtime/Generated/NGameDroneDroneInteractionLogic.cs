/*
 * Declares two serializable parameter classes for Game.Drone.DroneInteractionLogic, suffixed
 * Interact and SelectInteractable. Each holds one Unity-serialized NGeneratedParam of that type
 * behind a read-only PropertyInstance. Both fix ShowUsePropertyInstance at true, so
 * UsePropertyInstance reports exactly the Parameters base value.
 */
namespace Engine.NGraph.Runtime.Generated
{
        [System.Serializable]
        public class GameDroneDroneInteractionLogic_Void_Interact_ : Parameters
        {
                /// <summary>
                /// The field is private yet saved by Unity through SerializeField. Its generic
                /// argument restricts it to DroneInteractionLogic params.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneInteractionLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneInteractionLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Identical to the Interact class apart from its name. The two share no code beyond
        /// Parameters, so an edit to one does not carry over to the other.
        /// </summary>
        [System.Serializable]
        public class GameDroneDroneInteractionLogic_Void_SelectInteractable_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneInteractionLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneInteractionLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
