/*
 * Abstract ScriptableObject config for damage dealers: it holds a serialized DamageDataHandler,
 * creates a dealer component on a given GameObject, and gathers its damage configs of a requested
 * type.
 */
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Game.Combat.Scripts.Weapons_New {
	public abstract class BaseDamageDealerConfig 
		: NestedScriptableObjectContainer
		, IComponentFactory<BaseDamageDealer> {
		/// <summary>
		/// Initialized inline, so a newly created config asset already has a handler instance.
		/// </summary>
		[UnityEngine.SerializeField]
		private DamageDataHandler m_damageDataHandler = new DamageDataHandler();

		public DamageDataHandler DamageDataHandler {
			get => m_damageDataHandler;
		}
		public abstract BaseDamageDealer Create(UnityEngine.GameObject gameObject);

		public abstract void CollectDamageConfigs<T>(ref System.Collections.Generic.List<T> configs)
			where T : BaseDamageConfig;

		public override void OnAfterDeserialize() {
			base.OnAfterDeserialize();
		}

		public override void OnBeforeSerialize() {
			base.OnBeforeSerialize();
		}
	}
}
