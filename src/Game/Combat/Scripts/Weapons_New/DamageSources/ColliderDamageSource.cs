/*
 * Collider-backed damage source that switches its collider with Enable and Disable and passes
 * enters from non-trigger colliders on allowed layers to HandleCollision.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
	public abstract class ColliderDamageSource<T> : CollisionDamageSource<T> where T : BaseDamageSourceConfig
	{
		protected Collider Collider { get; private set; }
		protected Rigidbody Rigidbody { get; private set; }
		
		protected virtual void Awake()
		{
			Collider = GetComponent<Collider>();
			Rigidbody = GetComponent<Rigidbody>();
		}

		public override void Init() { }

		public override void Enable()
		{
			base.Enable();
			Collider.enabled = true;
		}

		public override void Disable()
		{
			base.Disable();
			Collider.enabled = false;
		}

		/// <summary>
		/// Solid contacts are routed here too, and the source's own position stands in as the
		/// collision point.
		/// </summary>
		protected virtual void OnTriggerEnter(Collider other)
		{
			if (other.isTrigger) return;

			int otherLayer = other.gameObject.layer;
			

			if (!IsValidLayer(otherLayer)) return;

			HandleCollision(other, transform.position);
		}

		protected virtual void OnCollisionEnter(Collision other)
		{
			OnTriggerEnter(other.collider);
		}
	}
}
