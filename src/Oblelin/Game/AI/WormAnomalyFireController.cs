using System;
using System.Collections.Generic;

using Oblelin.Engine.General.Runtime.BitMasks;

using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Weapons_New;

using UnityEngine;

using DamageHandler = Game.Combat.Scripts.Weapons_New.DamageHandler;


namespace Oblelin.Game.AI
{
	/// <summary>
	/// Controls the behavior and lifecycle of a fire area created by WormAnomaly weapons.
	/// Handles damage over time, area spawning, timing, and cleanup operations.
	/// Implements IReleasable to support object pooling and efficient resource management.
	/// </summary>
	public class WormAnomalyFireController : MonoBehaviour, IReleasable<WormAnomalyFireController>
	{
		/// <summary>
		/// The template pulled from the pool for each new fire area.
		/// </summary>
		[SerializeField] private FireAreaComponent m_fireModel;
		/// <summary>
		/// The template pulled from the pool for this controller's detector.
		/// </summary>
		[SerializeField] private FireAreaDetector m_overlapDetector;

		/// <summary>
		/// Gets the WormAnomalyWeapon associated with this fire controller, which provides damage and targeting information.
		/// </summary>
		public WormAnomalyWeapon Weapon { get; set; }

		/// <summary>
		/// Gets or sets the layer mask used for collision detection, determining which objects can be affected by this fire area.
		/// </summary>
		public LayerMask LayerMask { get; set; }

		/// <summary>
		/// Gets or sets the target mask that defines which types of targets (like enemies or friendly units) can be affected by this fire area.
		/// </summary>
		public TargetBitMask TargetMask { get; set; }

		/// <summary>
		/// Gets or sets the configuration for damage dealing associated with this fire area,
		/// determining how damage is dealt to affected targets.
		/// </summary>
		public BaseDamageDealerConfig DamageDealerConfig { get; set; }

		/// <summary>
		/// Gets or sets the interval, in seconds, between damage applications by the fire area controller.
		/// </summary>
		public float DamageRate { get; set; }

		/// <summary>
		/// Gets or sets the total amount of time that the fire area controller's associated fire area remains active.
		/// </summary>
		public float FireLifeTime { get; set; }

		private float m_lifeTime;
		private List<FireAreaComponent> m_fireAreas = new List<FireAreaComponent>();
		private float m_damageTimer;
		private DamageHandler m_damageHandler;
		private FireAreaDetector m_detector;

		/// <summary>
		/// Shared by all controllers and keyed by overlap-detector hash, so fire areas can look up
		/// any live detector. Add throws if two detectors give the same hash.
		/// </summary>
		private static Dictionary<int, FireAreaDetector> m_dict = new Dictionary<int, FireAreaDetector>();

		/// <summary>
		/// Event that is raised when this fire area controller is ready to be returned to the pool for reuse.
		/// </summary>
		public event Action<WormAnomalyFireController> ReleaseEvent;

		/// <summary>
		/// Sets up the initial state of the fire area controller by initializing its lifetime, timer,
		/// and detector components. Also sets up the damage handler based on the weapon's owner.
		/// </summary>
		public void Setup()
		{
			// The first damage tick happens DamageRate seconds after Setup, not immediately.
			m_lifeTime = FireLifeTime;
			m_damageTimer = DamageRate;

			m_detector = FireAreaDetectorPool.Get(m_overlapDetector).Pop();
			m_detector.FireLifetime = FireLifeTime;
			// The entry is removed again in Destroy; if Destroy is skipped, the entry stays and
			// the next Add with that key throws.
			m_dict.Add(m_detector.OverlapDetector.GetHashCode(), m_detector);
			m_damageHandler = Weapon.Owner.Value.GetDamageHandler();

			var detectorTransform = m_detector.transform;
			// The detector is parented to this controller so it moves with it.
			detectorTransform.parent = transform;
			detectorTransform.localPosition = Vector3.zero;
			detectorTransform.localRotation = Quaternion.identity;
			m_detector.gameObject.SetActive(true);

			m_detector.Enable();
		}

		/// <summary>
		/// Updates the fire area controller each frame by managing damage timing, area re-creation and lifetime checks.
		/// Applies damage at regular intervals as determined by DamageRate and handles the refreshing of overlapping fire areas.
		/// Triggers destruction when the controller's lifetime has expired.
		/// </summary>
		public void Update()
		{
			m_damageTimer -= Time.deltaTime;
			m_lifeTime -= Time.deltaTime;

			if (m_damageTimer <= 0f)
			{
				DealDamage();
				m_damageTimer = DamageRate;
			}

			// Runs every frame, so new fire areas are laid down while the controller moves over
			// ground it has not yet covered.
			CreateOrRefreshFireArea();

			// Destroy releases this controller through ReleaseEvent, so Update must do nothing
			// after it.
			if (m_lifeTime <= 0f) Destroy();
		}

		/// <summary>
		/// Creates a new fire area at the controller's position if none exists,
		/// or refreshes an existing overlapping fire area associated with this controller.
		/// </summary>
		private void CreateOrRefreshFireArea()
		{
			// When no fire area lies under the detector, a new one is spawned here. Otherwise the
			// overlapped area's timer is refreshed instead of stacking another area.
			if (m_detector.OverlapCount == 0)
			{
				CreateFireArea(transform.position);
			}
			else
			{
				m_detector.RefreshOverlapAreaTimer();
			}
		}

		/// <summary>
		/// Creates a new fire area component at the specified position and configures it with the associated properties.
		/// The fire area is configured with event handlers, targeting information, dictionary references, lifetime settings and initialization.
		/// </summary>
		/// <param name="pos">The world position where the fire area component should be created</param>
		private void CreateFireArea(Vector3 pos)
		{
			var fireArea = FireAreaComponentPool.Get(m_fireModel).Pop();
			fireArea.transform.position = pos;
			fireArea.gameObject.SetActive(true);
			fireArea.OnEnd += OnFireAreaEnd;
			fireArea.LayerMask = LayerMask;
			fireArea.TargetMask = TargetMask;
			fireArea.DetectorsDict = m_dict;
			// This reduces to m_lifeTime, so every area ends when the controller ends. For
			// example, with FireLifeTime 5 and 2 seconds elapsed, the area gets 3.
			fireArea.Lifetime = FireLifeTime - (FireLifeTime - m_lifeTime);
			fireArea.Init();
			m_fireAreas.Add(fireArea);
		}

		/// <summary>
		/// Destroys all fire areas associated with this controller, cleans up references,
		/// removes itself from dictionaries, releases its detector resources, and raises the release event.
		/// </summary>
		private void Destroy()
		{
			// Unsubscribing first keeps OnFireAreaEnd from changing the list while it is being
			// walked. Setting Lifetime to 0 ends each area.
			for (var i = 0; i < m_fireAreas.Count; i++)
			{
				m_fireAreas[i].OnEnd -= OnFireAreaEnd;
				m_fireAreas[i].Lifetime = 0f;
			}

			m_fireAreas.Clear();
			m_dict.Remove(m_detector.OverlapDetector.GetHashCode());
			m_detector.Release();
			ReleaseEvent?.Invoke(this);
		}

		/// <summary>
		/// Obtains the current damage handler based on whether the weapon owner is null.
		/// If the owner is null, returns a copy of the previously assigned damage handler.
		/// If the owner exists, updates and returns the fetched damage handler from the owner.
		/// </summary>
		private DamageHandler GetDamageHandler()
		{
			if (!Weapon.Owner.IsNull()) return m_damageHandler = Weapon.Owner.Value.GetDamageHandler();
			return m_damageHandler.Copy();
		}

		/// <summary>
		/// Applies damage to all creatures within active fire area components.
		/// Collects targeted entities from each fire area and deals damage using the configured damage handler.
		/// Releases the damage dealer resource once completed.
		/// </summary>
		private void DealDamage()
		{
			var count = m_fireAreas.Count;
			if (count == 0) return;
			var creatureDamage = BaseDamageDealerPool.Get(DamageDealerConfig).Pop();
			creatureDamage.DamageHandler = GetDamageHandler();
			// Each target is damaged at most once per tick, even when it stands in several
			// overlapping areas.
			var damageReceivers = new HashSet<BaseDamageable>();
			for (var i = 0; i < count; i++)
			{
				var targets = m_fireAreas[i].GetTargets();
				for (var j = 0; j < targets.Count; j++)
				{
					var damagable = targets[j];
					if (damageReceivers.Contains(damagable)) continue;
					creatureDamage.DealTo(damagable, Weapon, damagable.transform.position, damagable.DamageAffects);
					damageReceivers.Add(damagable);
				}
			}

			// The pooled dealer is returned after every tick, so a handler taken from it must not
			// be kept.
			creatureDamage.Release();
		}

		/// <summary>
		/// Cleans up resources and event subscriptions for a specific fire area associated with this WormAnomalyFireController,
		/// removing it from tracking and releasing its event reference.
		/// </summary>
		/// <param name="model">The fire area component whose ending event is being handled and whose resources need cleanup.</param>
		private void OnFireAreaEnd(FireAreaComponent model)
		{
			m_fireAreas.Remove(model);
			model.OnEnd -= OnFireAreaEnd;
		}
	}
}
