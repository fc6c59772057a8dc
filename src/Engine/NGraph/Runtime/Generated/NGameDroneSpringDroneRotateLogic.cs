/*
 * Five serializable Parameters subclasses with identical bodies, differing only in their names.
 * Each keeps a serialized NGeneratedParam of Game.Drone.SpringDroneRotateLogic and exposes it
 * through a getter with no setter, so its value comes only from serialization. Each pins
 * ShowUsePropertyInstance to true, which makes UsePropertyInstance pass through whatever the
 * Parameters base reports.
 */
namespace Engine.NGraph.Runtime.Generated
{
        [System.Serializable]
        public class GameDroneSpringDroneRotateLogic_Void_RotateWithPlayer_ : Parameters
        {
                /// <summary>
                /// Filled by Unity serialization from the asset or inspector; nothing in this class
                /// assigns it, so it keeps its default until deserialized.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneRotateLogic > m_propertyInstance;
                /// <summary>
                /// Pinned to true; UsePropertyInstance below depends on it, so returning false here
                /// would force that property to false whatever the base says.
                /// </summary>
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// With the flag fixed at true, the &amp;&amp; leaves exactly
                /// base.UsePropertyInstance, and the base is still read on every access.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Read-only view of the serialized field; no code in this class can replace the
                /// stored value.
                /// </summary>
                public NGeneratedParam<Game.Drone.SpringDroneRotateLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Same members and behaviour as the first class; only the name differs, so an edit to one
        /// leaves the others unchanged.
        /// </summary>
        [System.Serializable]
        public class GameDroneSpringDroneRotateLogic_Void_FaceToPlayer_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneRotateLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneRotateLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Same members and behaviour as the first class; only the name differs.
        /// </summary>
        [System.Serializable]
        public class GameDroneSpringDroneRotateLogic_Void_FaceToTarget_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneRotateLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneRotateLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Same members and behaviour as the first class; only the name differs.
        /// </summary>
        [System.Serializable]
        public class GameDroneSpringDroneRotateLogic_Void_RotateWithMovement_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneRotateLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneRotateLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// Same members and behaviour as the first class; only the name differs.
        /// </summary>
        [System.Serializable]
        public class GameDroneSpringDroneRotateLogic_Void_FaceToInteractionTarget_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Drone.SpringDroneRotateLogic > m_propertyInstance;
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
                public NGeneratedParam<Game.Drone.SpringDroneRotateLogic > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
