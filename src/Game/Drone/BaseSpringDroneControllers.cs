/*
 * Base types for spring drones: a MonoBehaviour logic that a pooled node-graph processor drives
 * each frame, and a config asset that instantiates the drone model and attaches the matching
 * logic. Config.Create instantiates the model prefab and passes it to the subclass's Create
 * override. That override uses the generic helper to add the logic component and wire in the
 * model, the config, and the movement and rotate configs. Owner must be set before Init, because
 * Init reads its transform. Activate creates the processor that Update runs while IsActive.
 * Deactivate, which also runs on destroy, pushes the processor back and unregisters its targets.
 */
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Weapons_New;
using Game.Drone.Models;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Drone
{
	public abstract class BaseSpringDroneLogic : MonoBehaviour, IBaseSpringDroneLogic
	{
		/// <summary>
		/// Null until Activate runs and released by Deactivate, which is why Update checks IsActive
		/// before using it.
		/// </summary>
		protected NProcessor m_droneProcessor;
		
		public abstract SpringDroneMovementLogic DroneMovementLogic { get; }
		public abstract SpringDroneRotateLogic   DroneRotateLogic   { get; }
		public          DroneState               DroneState         { get; protected set; }
		public          bool                     IsActive           { get; protected set; }
		public          MapNullable<BaseCharacterLogic>    Owner      { get; set; }
		
		public abstract void Init();
		public abstract void Activate();
		public abstract void Deactivate();
		public abstract void SetPosition(Vector3 position);
		
		/// <summary>
		/// Runs one graph step per frame, and only between Activate and Deactivate.
		/// </summary>
		public virtual void Update()
		{
			if (!IsActive)
				return;
			
			m_droneProcessor.Process();
		}
		
		/// <summary>
		/// Safe when the drone was never activated, since the generic Deactivate returns early
		/// while inactive.
		/// </summary>
		public virtual void OnDestroy()
		{
			Deactivate();
		}
	}
	
	public abstract class BaseSpringDroneLogic<T, W> : BaseSpringDroneLogic where T : BaseSpringDroneConfig where W : BaseSpringDroneModel
	{
		public T Config { get; set; }
		public W Model  { get; set; }
		
		/// <summary>
		/// Both logics live on the model, so Model must be assigned, as the config's Create helper
		/// does, before any member that reads them runs.
		/// </summary>
		public override SpringDroneMovementLogic DroneMovementLogic => Model.DroneMovementLogic;
		public override SpringDroneRotateLogic   DroneRotateLogic   => Model.DroneRotateLogic;
		
		public override void Init()
		{
			DroneMovementLogic.FollowTarget = Owner.Value.transform;
			DroneRotateLogic.FollowTarget   = Owner.Value.transform;
		}
		
		public override void Activate()
		{
			// Pops a processor from the pool, starts it at the graph's entry node, and registers
			// this drone and its movement and rotate logic as targets on it. Deactivate removes
			// the same three.
			m_droneProcessor = ObjectPool<NProcessor>.Pop().Init(Config.DroneGraphConfig.EntryNode, Config.DroneGraphConfig);
			
			NTarget.Add<IBaseSpringDroneLogic>(m_droneProcessor, this);
			NTarget.Add(m_droneProcessor, DroneMovementLogic);
			NTarget.Add(m_droneProcessor, DroneRotateLogic);
			IsActive = true;
		}
		
		public override void Deactivate()
		{
			if (!IsActive) return;
			
			NProcessorPool.DestroyPush(m_droneProcessor);
			
			NTarget.Remove<IBaseSpringDroneLogic>(m_droneProcessor, this);
			NTarget.Remove(m_droneProcessor, DroneMovementLogic);
			NTarget.Remove(m_droneProcessor, DroneRotateLogic);
			
			IsActive = false;
		}
		
		/// <summary>
		/// Moves both logics together so their positions stay in step.
		/// </summary>
		public override void SetPosition(Vector3 position)
		{
			DroneMovementLogic.SetPosition(position);
			DroneRotateLogic.SetPosition(position);
		}
	}
	
	public abstract class BaseSpringDroneConfig : ScriptableObject
	{
		[SerializeField]                 protected BaseSpringDroneModel m_drone;
		[SerializeField] private          NGraphConfig               m_droneGraphConfig;
		[SerializeField] private          SpringDroneMovementConfig  m_droneMovementConfig;
		[SerializeField] private          SpringDroneRotateConfig    m_droneRotateConfig;
		
		public BaseSpringDroneModel    Drone               => m_drone;
		public NGraphConfig            DroneGraphConfig    => m_droneGraphConfig;
		public SpringDroneMovementConfig DroneMovementConfig => m_droneMovementConfig;
		public SpringDroneRotateConfig   DroneRotateConfig   => m_droneRotateConfig;
		
		public virtual BaseSpringDroneLogic Create()
		{
			var model = Instantiate(m_drone);
			
			return Create(model);
		}
		
		protected abstract BaseSpringDroneLogic Create(BaseSpringDroneModel model); 
		
		/// <summary>
		/// Adds the logic component to the model's GameObject and links it back to the model and to
		/// this config. The casts use 'as', so a prefab that is not a U gives a null Model, and the
		/// next line's read of DroneMovementLogic then fails.
		/// </summary>
		protected T Create<T, W, U>(BaseSpringDroneModel model) where T : BaseSpringDroneLogic<W, U> where W : BaseSpringDroneConfig where U : BaseSpringDroneModel
		{
			var droneLogic = model.gameObject.AddComponent<T>();
			
			droneLogic.Model  = model as U;
			droneLogic.Config = this as W;
			
			// The movement and rotate configs go to the logics on the model, read through Model,
			// so Model must be set first.
			droneLogic.DroneMovementLogic.Config = DroneMovementConfig;
			droneLogic.DroneRotateLogic.Config   = DroneRotateConfig;
			
			return droneLogic;
		}
	}
}
