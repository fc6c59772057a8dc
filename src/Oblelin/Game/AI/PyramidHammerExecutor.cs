/*
 * Spawns pooled hammer models and turns their collision reports into damage. Init pre-fills the
 * model pool. Create pops a model, subscribes to its collisions, copies the owner and masks,
 * places it at the given transform, announces it on the event bus and starts it with the config.
 * OnCollisionEvent deals damage through a pooled dealer and plays the hit effect when that
 * succeeds.
 */
using System;
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class PyramidHammerExecutor : BaseCreatureExecutor<PyramidHammerConfig, PyramidHammerModel>
	{
		public PyramidHammerExecutor(PyramidHammerConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			BehaviourPool<PyramidHammerModel, PyramidHammerPool>.Populate(m_config.Model, m_config.Model.Population);
		}

		protected override PyramidHammerModel Create(Transform transform)
		{
			// Get(m_config.Model) selects the pool for this particular prefab.
			PyramidHammerModel source = BehaviourPool<PyramidHammerModel, PyramidHammerPool>.Get(m_config.Model).Pop();
			// The model empties its own CollisionEvent at the end of its life, so a reused model
			// does not stack this handler.
			source.CollisionEvent += OnCollisionEvent;
			source.Owner = Owner;
			source.LayerMask = LayerMask;
			source.TargetMask = TargetMask;

			Vector3 position = transform.position;
			Quaternion rotation = transform.rotation;
			source.transform.SetPositionAndRotation(position, rotation);
			source.gameObject.SetActive(true);
			// Dispatched before Init, so listeners see the model before its lightning effect
			// plays.
			Oblelin.Engine.Events.EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT,
				new DamageSourceCreatedEventArgs()
				{
					WeaponType = Type,
					DamageSource = source,
				}
			);
			source.Init(m_config);
			return source;
		}

		private void OnCollisionEvent(PyramidHammerModel source, Collider collider, Vector3 point)
		{
			BaseDamageDealer dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(DealerConfig).Pop();
			// The handler is fetched per hit so it follows the owner's current state, and it is
			// tagged with this weapon's type.
			dealer.DamageHandler = GetDamageHandler().ApplyWeaponType(Type);

			if (dealer.DealTo(collider, source, source.transform.position) == BaseDamageDealer.Result.SUCCESS)
			{
				BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_config.HitVFX.Value).Pop().Play(point);
			}

			// The dealer goes back to its pool whether or not the hit succeeded.
			dealer.Release();
		}
	}
}
