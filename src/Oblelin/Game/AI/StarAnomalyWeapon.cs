using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;

using UnityEngine;

using Oblelin.Game.Combat;


namespace Oblelin.Game.AI
{
	/// <summary>
	/// Represents the weapon class for Star Anomaly enemies that shoots projectiles from multiple shoot points.
	/// Handles creation, initialization, and execution of different damage source executors for each shoot point.
	/// Manages both normal damage sources and an overdrive mode that is triggered by secondary input.
	/// </summary>
	public class StarAnomalyWeapon : BaseWeapon<StarAnomalyWeaponConfig>
	{
		/// <summary>
		/// Constant value representing the total number of shoot points available for the Star Anomaly weapon.
		/// </summary>
		private const int SHOOT_POINT_COUNT = 4;

		/// <summary>
		/// Array of transforms representing the shooting points of the Star Anomaly weapon.
		/// Each transform represents a different position where projectiles can be fired from.
		/// </summary>
		private Transform[] m_shootPoints;

		/// <summary>
		/// Array of damage source executors that handle the execution of shooting actions from each shooting point.
		/// </summary>
		private IDamageSourceExecutor[] m_executors;

		/// <summary>
		/// The last damage handler obtained from the owner, used when the owner is no longer available.
		/// </summary>
		private DamageHandler m_damageHandler;

		/// <summary>
		/// Source of damage specifically for the overdrive state of this star anomaly weapon.
		/// </summary>
		private StarAnomalyOverdriveDamageSource m_overdriveDamageSource;

		/// <summary>
		/// Creates a new StarAnomalyWeapon instance with the specified configuration settings.
		/// This constructor passes the configuration to its base class BaseWeapon for further initialization.
		/// </summary>
		/// <param name="config">The configuration object containing settings for weapon behavior, damage values, and other properties.</param>
		public StarAnomalyWeapon(StarAnomalyWeaponConfig config) : base(config) { }

		
		/// <summary>
		/// Destroys all executors, releasing any resources they hold during their lifetime.
		/// </summary>
		public override void Destroy()
		{
			// Throws if Destroy runs before Init has created the executors.
			for (var i = 0; i < m_executors.Length; i++)
			{
				m_executors[i].Destroy();
			}
		}

		/// <summary>
		/// Disables the Star Anomaly weapon by clearing its queued operations.
		/// </summary>
		public override void Disable()
		{
			Clear();
		}

		/// <summary>
		/// Enables the Star Anomaly weapon by clearing its queued operations, making it ready for use.
		/// </summary>
		public override void Enable()
		{
			Clear();
		}

		/// <summary>
		/// Creates a damage source executor for a specific shoot point with the appropriate configuration values from Config.
		/// Sets up owner, damage handling functions, damage dealer settings, masks, transform and reload checks.
		/// </summary>
		/// <param name="shootPoint">The transform component representing where the projectile originates from.</param>
		/// <returns>An initialized IDamageSourceExecutor ready for use with proper configurations and callbacks.</returns>
		private IDamageSourceExecutor CreateExecutor(Transform shootPoint)
		{
			var executor = Config.BulletConfig.CreateExecutor();
			executor.Owner = Owner;
			executor.GetDamageHandler = GetDamageHandler;
			executor.DealerConfig = Config.DamageDealerConfig;
			executor.LayerMask = LayerMask;
			executor.TargetMask = TargetMask;
			executor.Transform = shootPoint;
			// Reload is never blocking for these executors.
			executor.CheckReload = () => false;
			return executor;
		}

		/// <summary>
		/// Returns the owner's current damage handler and remembers it.
		/// If the owner is gone, returns a copy of the last remembered damage handler.
		/// </summary>
		/// <returns>The owner's damage handler, or a copy of the last one obtained.</returns>

		private DamageHandler GetDamageHandler()
		{
			// While the owner is alive the latest handler is cached. After the owner is gone,
			// every hit gets a copy of the last cached handler, so damage still resolves.
			if (!Owner.IsNull()) return m_damageHandler = Owner.Value.GetDamageHandler();
			return m_damageHandler.Copy();
		}

		/// <summary>
		/// Initializes the StarAnomalyWeapon by setting up shooting points, damage handlers, and executors.
		/// Also initializes the overdrive damage source and prepares it for use.
		/// </summary>

		public override void Init()
		{
			// Seeded here so the copy in GetDamageHandler is never taken from an unset handler.
			m_damageHandler = Owner.Value.GetDamageHandler();

			m_shootPoints = new Transform[SHOOT_POINT_COUNT];
			m_executors = new IDamageSourceExecutor[SHOOT_POINT_COUNT];
			// Each shoot point is found by the hash of its name; a missing container throws at
			// Init.
			m_shootPoints[0] = Containers[Animator.StringToHash("SHOOT_POINT_1")];
			m_shootPoints[1] = Containers[Animator.StringToHash("SHOOT_POINT_2")];
			m_shootPoints[2] = Containers[Animator.StringToHash("SHOOT_POINT_3")];
			m_shootPoints[3] = Containers[Animator.StringToHash("SHOOT_POINT_4")];

			for (var i = 0; i < SHOOT_POINT_COUNT; i++)
			{
				m_executors[i] = CreateExecutor(m_shootPoints[i]);
				m_executors[i].Init();
			}

			var container = Containers[AIWeaponLogic.CONTAINER_ID];
			// Only the instantiated GameObject is used; the damage source is attached to it.
			var overdriveObject = Object.Instantiate(Config.OverdriveModel, container).gameObject;
			m_overdriveDamageSource = Config.OverdriveDamageSourceConfig.Create(overdriveObject) as StarAnomalyOverdriveDamageSource;
			m_overdriveDamageSource.Owner = Owner;
			m_overdriveDamageSource.LayerMask = LayerMask;
			m_overdriveDamageSource.TargetMask = TargetMask;
			m_overdriveDamageSource.DamageDealer = Config.OverdriveDamageDealerConfig.Create(overdriveObject);
			m_overdriveDamageSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
			m_overdriveDamageSource.Init();
			// Init leaves the source active, so it is disabled until secondary input enables it.
			m_overdriveDamageSource.Disable();
		}

		/// <summary>
		/// Updates the Star Anomaly's weapon state and handles firing mechanics based on input data.
		/// Updates each shooting point executor with primary input and resets it when it did not execute.
		/// Also enables overdrive damage source when the secondary input is active.
		/// </summary>
		/// <param name="inputData">The input data including primary/secondary action indicators.</param>
		/// <returns>The result of the base weapon update.</returns>
		public override bool Update(WeaponInputData inputData)
		{
			for (var i = 0; i < SHOOT_POINT_COUNT; i++)
			{
				// Executors update every frame regardless of input, so their internal timers keep
				// advancing.
				m_executors[i].Update();
				m_executors[i].IsAllowed = inputData.IsPrimary;
				var executed = m_executors[i].Execute();
				// An executor that did not fire is reset, so any partial state does not carry over
				// into the next frame.
				if (!executed) m_executors[i].Reset();
			}
			// While secondary input is held, each frame extends the overdrive duration and clears
			// its hit set, so targets can be damaged again.
			if (inputData.IsSecondary) m_overdriveDamageSource.Enable();
			return base.Update(inputData);
		}
	}
}
