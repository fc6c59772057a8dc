/*
 * Asset holding a field's lifetime, damage rate, radius, model, visual effect and sound events,
 * and building FieldDamageSource instances from them. Both public Create overloads instantiate the
 * field model, set its collider radius to FieldRadius and hand it to the protected Create. That
 * overload adds the component and gives it this config and a dealer built on the model's object.
 */
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
	[CreateAssetMenu(fileName = "FieldDamageSourceConfig", menuName = "Weapons/DamageSources/Projectiles/FieldDamageSourceConfig", order = 0)]
	public class FieldDamageSourceConfig : BaseDamageSourceConfig
	{
		public BaseDamageDealerConfig DamageDealerConfig
		{
			get { return m_damageDealerConfig; }
		}

		public float LifeTime
		{
			get { return m_lifeTime; }
		}

		public float DamageRate
		{
			get { return m_damageRate; }
		}

		public FieldModel FieldModel
		{
			get { return m_fieldModel; }
		}

		public ObjectNullable<BaseFieldVFX> VisualEffect
		{
			get { return m_visualEffect; }
		}

		public AK.Wwise.Event FieldEnableEvent
		{
			get { return m_fieldEnableEvent; }
		}

		public AK.Wwise.Event FieldLoopStartEvent
		{
			get { return m_fieldLoopStartEvent; }
		}

		public AK.Wwise.Event FieldLoopEndEvent
		{
			get { return m_fieldLoopEndEvent; }
		}

		public AK.Wwise.Event FieldDestroyEvent
		{
			get { return m_fieldDestroyEvent; }
		}

		public float FieldRadius
		{
			get { return m_fieldRadius; }
		}

		[NestedScriptableObject]
		[SerializeField]
		private BaseDamageDealerConfig m_damageDealerConfig;

		[SerializeField]
		private float m_lifeTime = 5f;

		[SerializeField]
		private float m_damageRate = 0.5f;
		
		[SerializeField]
		private FieldModel m_fieldModel;
		
		[SerializeField]
		private ObjectNullable<BaseFieldVFX> m_visualEffect;
		
		[SerializeField]
		private AK.Wwise.Event m_fieldEnableEvent;

		[SerializeField]
		private AK.Wwise.Event m_fieldLoopStartEvent;
		
		[SerializeField]
		private AK.Wwise.Event m_fieldLoopEndEvent;

		[SerializeField]
		private AK.Wwise.Event m_fieldDestroyEvent;
		
		[SerializeField]
		private float m_fieldRadius;

		/// <summary>
		/// Builds a free-standing field with no parent, placed where the model asset itself is
		/// positioned.
		/// </summary>
		public BaseDamageSource Create()
		{
			FieldModel fieldModel = Object.Instantiate(FieldModel);
			fieldModel.Collider.radius = m_fieldRadius;
			
			return Create(fieldModel);
		}

		public override BaseDamageSource Create(GameObject gameObject)
		{
			// Passing false keeps the model's local offsets relative to the given object, so the
			// field sits and moves with it as a child.
			var fieldModel = Object.Instantiate(FieldModel, gameObject.transform, 
				false);
			fieldModel.Collider.radius = m_fieldRadius;
			
			return Create(fieldModel);
		}
		
		/// <summary>
		/// Virtual so a subclass can attach a different component to the same prepared model.
		/// </summary>
		protected virtual BaseDamageSource Create(FieldModel fieldModel)
		{
			var fieldDamageSource = fieldModel.gameObject.AddComponent<FieldDamageSource>();

			fieldDamageSource.Config = this;
			fieldDamageSource.DamageDealer = m_damageDealerConfig.Create(fieldModel.gameObject);
			
			return fieldDamageSource;
		}
	}
}
