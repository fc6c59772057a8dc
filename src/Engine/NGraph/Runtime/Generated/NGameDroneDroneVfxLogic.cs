/*
 * Declares five serializable parameter classes for Game.Drone.DroneVfxLogic, suffixed
 * PlayInteractionFeedback, PlayLaserBeam, StopLaserBeam, UpdateLaserBeam and PlayInteractableVfx.
 * Each holds one Unity-serialized NGeneratedParam of DroneVfxLogic and exposes it read-only
 * through PropertyInstance. ShowUsePropertyInstance is fixed at true, so UsePropertyInstance
 * reports the Parameters base value unchanged. The classes share no state with one another, and
 * none of them plays, stops or updates anything itself.
 */
namespace Engine.NGraph.Runtime.Generated
{
        [System.Serializable]
        public class GameDroneDroneVfxLogic_Void_PlayInteractionFeedback_ : Parameters
        {
                /// <summary>
                /// Unity saves this private field because of SerializeField together with the
                /// Serializable attribute on the class. Without either one, the value would not
                /// persist through a save and reload.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneVfxLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneVfxLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// PlayLaserBeam, StopLaserBeam and UpdateLaserBeam are three distinct classes with
        /// identical members, tied together by no base other than Parameters.
        /// </summary>
        [System.Serializable]
        public class GameDroneDroneVfxLogic_Void_PlayLaserBeam_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneVfxLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneVfxLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Nothing here tracks whether a beam is active. The class carries only the instance param,
        /// so these types enforce no pairing between play and stop.
        /// </summary>
        [System.Serializable]
        public class GameDroneDroneVfxLogic_Void_StopLaserBeam_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneVfxLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.DroneVfxLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// No per-frame data such as a length or endpoint is stored; the only serialized value is
        /// the instance param.
        /// </summary>
        [System.Serializable]
        public class GameDroneDroneVfxLogic_Void_UpdateLaserBeam_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneVfxLogic > m_propertyInstance;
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
                                // The left operand is a constant true, so the result here is
                                // exactly base.UsePropertyInstance.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Drone.DroneVfxLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        [System.Serializable]
        public class GameDroneDroneVfxLogic_Void_PlayInteractableVfx_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.DroneVfxLogic > m_propertyInstance;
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
                /// There is no setter here either, so outside code can only read the serialized
                /// param through this property.
                /// </summary>
                public NGeneratedParam<Game.Drone.DroneVfxLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
