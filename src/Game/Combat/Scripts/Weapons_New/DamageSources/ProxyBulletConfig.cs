/*
 * Holds the configs and runtime components for damage sources, such as bullets, explosives and
 * rails. A bullet config carries the shot parameters and two spread groupings, whose runtime
 * spread rises with each Accumulate and falls over time with Attenuate. BaseDamageSource keeps the
 * owner, masks and sound type, and posts an event on the bus when it is destroyed. Explosive
 * configs instantiate a model and attach the matching source component to it. Rail sources stretch
 * their visuals and hit box to a length and overlap colliders in that box on each Burst.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
	/// <summary>
	/// Shot parameters for bullet weapons; its executor is a RepeatableExecutor built around this
	/// config.
	/// </summary>
	public abstract class ProxyBulletConfig : BaseBulletConfig
	{
		/// <summary>
		/// Both default keys hold the value 1, so the curve stays flat at 1 until it is edited.
		/// </summary>
		[SerializeField]
		private AnimationCurve m_speedOverTimeCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));

		[SerializeField]
		[FormerlySerializedAs("_speed")]
		private float m_speed;

		/// <summary>
		/// Min only limits edits in the inspector; nothing in this code enforces it at runtime.
		/// </summary>
		[SerializeField]
		[Min(1f)]
		private int m_repeatsCount = 1;

		[SerializeField]
		private ShotGrouping m_xShotGrouping;

		[SerializeField]
		private ShotGrouping m_yShotGrouping;

		[SerializeField]
		[Min(0f)]
		private float m_repeatsDelay;

		[Min(1f)]
		[SerializeField]
		private int m_instancesCount = 1;

		[SerializeField]
		private AK.Wwise.Event m_shootEvent;

		[SerializeField]
		private AK.Wwise.Event m_characterImpactEvent;

		[SerializeField]
		private bool m_outOfRangeDealTo;

		public float Speed => m_speed;

		public int RepeatsCount => m_repeatsCount;

		public float RepeatsDelay => m_repeatsDelay;

		public int InstancesCount => m_instancesCount;

		public bool OutOfRangeDealTo => m_outOfRangeDealTo;

		public ShotGrouping XShotGrouping => m_xShotGrouping;

		public ShotGrouping YShotGrouping => m_yShotGrouping;

		public AnimationCurve SpeedOverTimeCurve => m_speedOverTimeCurve;

		public AK.Wwise.Event ShootEvent => m_shootEvent;

		public AK.Wwise.Event CharacterImpactEvent => m_characterImpactEvent;

		public override IDamageSourceExecutor CreateExecutor()
		{
			return new RepeatableExecutor(this);
		}

		/// <summary>
		/// Picks a random X-axis angle in [-x, x] and a Y-axis angle in [-y, y], in degrees, and
		/// applies them after the look rotation, so the offset is relative to the aim direction.
		/// For example, with x = 2 and y = 5 the result lies within ±2° pitch and ±5° yaw of
		/// forward; with both at 0 it is exactly LookRotation(forward).
		/// </summary>
		public static Quaternion GetAccumulatedRotation(float xAccumulation, float yAccumulation, Vector3 forward)
		{
			Vector3 euler = new Vector3(UnityEngine.Random.Range(-xAccumulation, xAccumulation), UnityEngine.Random.Range(-yAccumulation, yAccumulation), 0f);
			return Quaternion.LookRotation(forward) * Quaternion.Euler(euler);
		}
	}
	/// <summary>
	/// Serialized limits and rates, plus a runtime spread value that Accumulate raises and
	/// Attenuate lowers, always kept within [min, max].
	/// </summary>
	[Serializable]
	public class ShotGrouping
	{
		[Range(0f, 180f)]
		[Min(0f)]
		[SerializeField]
		private float m_min;

		[Min(0f)]
		[Range(0f, 180f)]
		[SerializeField]
		private float m_max;

		[Min(0f)]
		[Range(0f, 180f)]
		[SerializeField]
		private float m_accumulationRate;

		[Min(0f)]
		[SerializeField]
		private float m_attenuationRate;

		/// <summary>
		/// Has no SerializeField, so Unity does not save it; it starts at 0, which can be below
		/// m_min until the first Accumulate or Attenuate call clamps it.
		/// </summary>
		private float m_accumulation;

		public float AccumulationRate => m_accumulationRate;

		public float AttenuationRate => m_attenuationRate;

		public float Min => m_min;

		public float Max => m_max;

		/// <summary>
		/// Clamps on read as well, so callers see at least m_min even before the field has been
		/// clamped.
		/// </summary>
		public float Accumulation => Mathf.Clamp(m_accumulation, m_min, m_max);

		/// <summary>
		/// Copies only the four serialized settings; the copy starts with zero accumulation, and
		/// later changes to it leave the prototype alone.
		/// </summary>
		public ShotGrouping(ShotGrouping prototype)
		{
			m_min = prototype.m_min;
			m_max = prototype.m_max;
			m_accumulationRate = prototype.m_accumulationRate;
			m_attenuationRate = prototype.m_attenuationRate;
		}

		public ShotGrouping()
		{
		}

		public void Accumulate()
		{
			// Each call adds one fixed step. With min 1, max 6 and rate 2, the value goes 0 → 2 →
			// 4 → 6, then stays at 6.
			m_accumulation += AccumulationRate;
			m_accumulation = Mathf.Clamp(m_accumulation, m_min, m_max);
		}

		public void Attenuate()
		{
			// Scaled by Time.deltaTime, so the rate is a loss per second. With rate 3, a value of
			// 6 reaches 3 after one second of calls and never drops below m_min.
			m_accumulation -= AttenuationRate * Time.deltaTime;
			m_accumulation = Mathf.Clamp(m_accumulation, m_min, m_max);
		}
	}
	public abstract class BaseDamageSource : MonoBehaviour, IDamageSource, IOwner, IDamageSourceType, IForward
	{
		private MapNullable<BaseCharacterLogic> m_owner;

		public MapNullable<BaseCharacterLogic> Owner
		{
			get => m_owner;
			set
			{
				// SoundType is recomputed on every owner assignment, including the one made
				// through Copy, so it follows the owner.
				SoundType = SoundEvent.GetType(value, SoundType);
				m_owner = value;
			}
		}

		public LayerMask LayerMask { get; set; }

		public TargetBitMask TargetMask { get; set; }

		public BaseDamageDealer DamageDealer { get; set; }

		/// <summary>
		/// Stays NULL until an owner is assigned.
		/// </summary>
		public SoundEvent.Type SoundType { get; set; } = SoundEvent.Type.NULL;

		public Transform ParentTransform { get; set; }

		public Vector3 Forward => base.transform.forward;

		public abstract DamageSourceType DamageSourceType { get; }

		public abstract void Init();

		public virtual void Enable()
		{
			base.enabled = true;
		}

		public virtual void Disable()
		{
			base.enabled = false;
		}

		public abstract void Destroy();

		/// <summary>
		/// Subclasses that override this must call the base so that the destroyed event is still
		/// posted.
		/// </summary>
		protected virtual void OnDestroy()
		{
			EventBus.Dispatch(DamageSourceEvent.DESTROYED_EVENT, new DamageSourceDestroyedEventArgs
			{
				DamageSource = this
			});
		}

		/// <summary>
		/// DamageDealer and ParentTransform are not copied; only the owner, with its derived sound
		/// type, and both masks are.
		/// </summary>
		public void Copy(IDamageSource damageSource)
		{
			Owner = damageSource.Owner;
			LayerMask = damageSource.LayerMask;
			TargetMask = damageSource.TargetMask;
		}
	}
	public abstract class BaseDamageSource<T> : BaseDamageSource where T : BaseDamageSourceConfig
	{
		public T Config { get; set; }

		/// <summary>
		/// Reads through Config, so Config must be set before this is used.
		/// </summary>
		public override DamageSourceType DamageSourceType => Config.DamageSourceType;
	}
	public abstract class BaseDamageSourceConfig : NestedScriptableObjectContainer
	{
		[SerializeField]
		private DamageSourceType m_damageSourceType;

		public DamageSourceType DamageSourceType => m_damageSourceType;

		public virtual BaseDamageSource Create(GameObject gameObject)
		{
			// Only configs that override this method can create a source. The others throw.
			throw new NotSupportedException();
		}

		public virtual IDamageSourceExecutor CreateExecutor()
		{
			// ProxyBulletConfig overrides this; configs that don't override it can't build an
			// executor.
			throw new NotSupportedException();
		}
	}
	public abstract class BaseExplosiveConfig : BaseDamageSourceConfig
	{
		[Min(0f)]
		[SerializeField]
		private float m_lifeTime;

		[SerializeField]
		private ExplosiveModel m_model;

		[SerializeField]
		private SelfManagedVfxNullable m_explosionEffect;

		[SerializeField]
		private AK.Wwise.Event m_explosisionEvent;

		[SerializeField]
		private bool m_explodeOnImpact;

		public float LifeTime => m_lifeTime;

		public ExplosiveModel Model => m_model;

		public SelfManagedVfxNullable ExplosionEffect => m_explosionEffect;

		public AK.Wwise.Event ExplosisionEvent => m_explosisionEvent;

		public bool ExplodeOnImpact => m_explodeOnImpact;

		protected abstract BaseDamageSource Create(ExplosiveModel model);

		public BaseDamageSource Create()
		{
			// Instantiates the model with no parent.
			ExplosiveModel model = UnityEngine.Object.Instantiate(Model);
			return Create(model);
		}

		public override BaseDamageSource Create(GameObject gameObject)
		{
			// With worldPositionStays false, the model keeps its prefab local pose relative to the
			// given object.
			ExplosiveModel model = UnityEngine.Object.Instantiate(Model, gameObject.transform, worldPositionStays: false);
			return Create(model);
		}

		/// <summary>
		/// Shorthand for sources whose model type is the plain ExplosiveModel.
		/// </summary>
		protected T Create<T, W>(ExplosiveModel model) where T : ExplosiveDamageSource<W, ExplosiveModel> where W : BaseExplosiveConfig
		{
			return Create<T, W, ExplosiveModel>(model);
		}

		protected T Create<T, W, U>(ExplosiveModel model) where T : ExplosiveDamageSource<W, U> where W : BaseExplosiveConfig where U : ExplosiveModel
		{
			// AddComponent runs Awake on the new component before Config and Model are set below.
			// The `as` casts yield null if this config isn't a W or the model isn't a U.
			T result = model.gameObject.AddComponent<T>();
			((BaseDamageSource<W>)result).Config = this as W;
			((ExplosiveDamageSource<W, U>)result).Model = model as U;
			return result;
		}
	}
	/// <summary>
	/// A straight damage area whose length is set at runtime; visuals and hit box are scaled along
	/// local Z from values cached in Awake.
	/// </summary>
	public abstract class BaseRailDamageSource : SimpleCollisionDamageSource
	{
		[SerializeField]
		private Vector2 m_hitBoxXY = new Vector2(1f, 4f);

		[SerializeField]
		private float m_referenceLength = 1f;

		[SerializeField]
		private float m_lengthCorrection;

		[SerializeField]
		private GameObject[] m_lengthControlledGameObjects;

		[SerializeField]
		private VisualEffect[] m_lengthControlledVfxs;

		[SerializeField]
		private BaseRailController m_controller;

		[SerializeField]
		private PlayableDirector m_activationTimeline;

		/// <summary>
		/// Original Z scales, so that SetLength scales from the baseline and does not compound
		/// earlier calls.
		/// </summary>
		private List<KeyValuePair<Transform, float>> m_gameObjOrigScaleZList = new List<KeyValuePair<Transform, float>>();

		private List<KeyValuePair<VisualEffect, float>> m_visualEffOrigLengthList = new List<KeyValuePair<VisualEffect, float>>();

		private Vector3 m_hitBoxScale;

		private bool m_isActivated;

		/// <summary>
		/// One result buffer, reused by every Burst.
		/// </summary>
		private NonAllocRaycast m_nonAllocRaycast = new NonAllocRaycast(32);

		private static readonly int VFX_LENGTH_HASH = Shader.PropertyToID("length");

		private void Awake()
		{
			for (int i = 0; i < m_lengthControlledGameObjects.Length; i++)
			{
				Transform transform = m_lengthControlledGameObjects[i].transform;
				m_gameObjOrigScaleZList.Add(new KeyValuePair<Transform, float>(transform, transform.localScale.z));
			}
			for (int j = 0; j < m_lengthControlledVfxs.Length; j++)
			{
				VisualEffect visualEffect = m_lengthControlledVfxs[j];
				m_visualEffOrigLengthList.Add(new KeyValuePair<VisualEffect, float>(visualEffect, visualEffect.GetFloat(VFX_LENGTH_HASH)));
			}
		}

		protected abstract void Release();

		public void Setup(Vector3 startPos, Vector3 endPos, Quaternion rotation)
		{
			// The Z component is reset here and then filled in by SetLength with the corrected
			// length.
			m_hitBoxScale = new Vector3(m_hitBoxXY.x, m_hitBoxXY.y, 0f);
			base.transform.position = startPos;
			base.transform.rotation = rotation;
			SetUncorrectedLength(Vector3.Distance(startPos, endPos));
		}

		public override void Init()
		{
			m_controller.Init();
		}

		public override void Enable()
		{
		}

		public override void Disable()
		{
		}

		public override void Destroy()
		{
		}

		protected void SetUncorrectedLength(float length)
		{
			// For example, a distance of 10 with a correction of 0.5 gives a length of 10.5.
			SetLength(length + m_lengthCorrection);
		}

		protected void SetLength(float length)
		{
			// With length 10.5 and a reference of 1 the factor is 10.5, so an object whose
			// original Z scale was 0.2 gets 2.1. The hit box gets the raw length 10.5, not the
			// factor.
			float scaleFactor = length / m_referenceLength;
			for (int i = 0; i < m_gameObjOrigScaleZList.Count; i++)
			{
				KeyValuePair<Transform, float> origScaleZEntry = m_gameObjOrigScaleZList[i];
				Transform child = origScaleZEntry.Key;
				float origScaleZ = origScaleZEntry.Value;
				Vector3 localScale = child.localScale;
				child.localScale = new Vector3(localScale.x, localScale.y, origScaleZ * scaleFactor);
			}
			for (int j = 0; j < m_visualEffOrigLengthList.Count; j++)
			{
				KeyValuePair<VisualEffect, float> origLengthEntry = m_visualEffOrigLengthList[j];
				VisualEffect visualEffect = origLengthEntry.Key;
				float origLength = origLengthEntry.Value;
				visualEffect.SetFloat(VFX_LENGTH_HASH, origLength * scaleFactor);
			}
			m_hitBoxScale = new Vector3(m_hitBoxScale.x, m_hitBoxScale.y, length);
		}

		protected void SetStartPos(Vector3 position)
		{
			base.transform.position = position;
		}

		protected void SetOrientation(Quaternion rotation)
		{
			base.transform.rotation = rotation;
		}

		/// <summary>
		/// Re-activating an active rail stops its timeline without releasing the instance, then
		/// plays the timeline again.
		/// </summary>
		public void Activate()
		{
			if (m_isActivated)
			{
				Deactivate(autoRelease: false);
			}
			m_isActivated = true;
			m_activationTimeline.Play();
		}

		public void Burst()
		{
			// Clearing the inherited damagee list lets each burst hit the same targets again.
			m_damagees.Clear();
			m_nonAllocRaycast.Clear();
			// A box at the rail's position and rotation, sized by m_hitBoxScale and filtered by
			// LayerMask.
			m_nonAllocRaycast.RailOverlap(base.transform.position, m_hitBoxScale, base.transform.rotation, LayerMask);
			if (!m_nonAllocRaycast.NotEmpty)
			{
				return;
			}
			IReadOnlyList<NonAllocRaycast.Data> results = m_nonAllocRaycast.Results;
			for (int i = 0; i < m_nonAllocRaycast.Count; i++)
			{
				Collider collider = results[i].Collider;
				// Uses the collider's bounds center as the hit point.
				HandleCollision(collider, collider.bounds.center);
			}
		}

		/// <summary>
		/// By default the rail is handed back through Release; Activate passes false so that it
		/// keeps the instance.
		/// </summary>
		public void Deactivate(bool autoRelease = true)
		{
			m_isActivated = false;
			m_activationTimeline.Stop();
			if (autoRelease)
			{
				Release();
			}
		}
	}
	public class BulletControlledRailDamageSource : BaseRailDamageSource, IReleasable<BulletControlledRailDamageSource>
	{
		public event Action<BulletControlledRailDamageSource> ReleaseEvent;

		/// <summary>
		/// Stretches the rail from the bullet's start position to its current head, with the length
		/// correction added.
		/// </summary>
		public void OnUpdate(IBulletV2Model bullet)
		{
			Vector3 startPosition = bullet.StartPosition;
			Vector3 headPosition = bullet.HeadPosition;
			float length = Vector3.Distance(startPosition, headPosition);
			SetUncorrectedLength(length);
		}

		public void OnBulletExpire(IBulletV2Model bullet)
		{
			// Unsubscribes itself from DestroyEvent first, so the handler runs once per
			// subscription, then applies a final length update.
			bullet.DestroyEvent -= OnBulletExpire;
			OnUpdate(bullet);
		}

		protected override void Release()
		{
			// Hands the instance to whoever subscribed to ReleaseEvent; with no subscribers
			// nothing happens.
			this.ReleaseEvent?.Invoke(this);
		}
	}
	public class BulletControlledRailDamageSourcePool : BehaviourPool<BulletControlledRailDamageSource, BulletControlledRailDamageSourcePool>
	{
	}
}
