/*
 * Stores the sticky grenade settings as a ScriptableObject asset. These are the grenade and damage
 * dealer configs, the node graph the skill runs, the raycast mask used to aim the throw, a throw
 * sound and a force value. Create builds the runtime skill with this config passed in.
 * CreateDamageDealer attaches a dealer to the grenade's GameObject.
 */
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "StickyGrenadeActiveSkillConfig", menuName = "Skills/Active/StickyGrenadeActiveSkillConfig", order = 0)]
	public class StickyGrenadeActiveSkillConfig : BaseActiveSkillConfig
	{
		/// <summary>
		/// Min(0) keeps the inspector value at zero or above.
		/// </summary>
		[SerializeField, Min(0f)] private float m_force;
		[SerializeField] private AK.Wwise.Event m_throwEvent;
		[SerializeField] private GrenadeConfig m_grenadeConfig;
		[SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;

		[SerializeField] private NGraphConfig m_graphConfig;
		/// <summary>
		/// The skill passes this mask to TargetLogic.RaycastPoint to find the point it throws
		/// toward.
		/// </summary>
		[SerializeField] private LayerMask m_raycastLayerMask;
		
		public float Force => m_force;
		public AK.Wwise.Event ThrowEvent => m_throwEvent;
		public GrenadeConfig GrenadeConfig => m_grenadeConfig;
		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

		public NGraphConfig GraphConfig => m_graphConfig;
		public LayerMask RaycastLayerMask => m_raycastLayerMask;
		
		public override BaseSkill Create()
		{
			return new StickyGrenadeActiveSkill(this);
		}

		/// <summary>
		/// Virtual so subclasses can build the dealer differently. This version ignores the owner
		/// and creates the dealer from DamageDealerConfig on the given GameObject.
		/// </summary>
		public virtual BaseDamageDealer CreateDamageDealer(GameObject gameObject, MapNullable<BaseCharacterLogic> owner)
		{
			return DamageDealerConfig.Create(gameObject);
		}
	}
}
