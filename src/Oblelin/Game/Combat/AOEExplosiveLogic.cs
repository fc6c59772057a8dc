/*
 * Area explosion component. Awake gives the damage dealer a new DamageHandler and clears the
 * owner. Activate then works from the object's current position: it plays a pooled explosion
 * effect, posts a Wwise sound event and deals area damage with this component as the damage
 * source.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.Combat;

public class AOEExplosiveLogic : MonoBehaviour, IDamageSource, IOwner
{
	[SerializeField]
	private AOEDamageDealer m_aoeDamageDealer;

	[SerializeField]
	private LayerMask m_layerMask;

	[SerializeField]
	private TargetBitMask m_targetBitMask;

	[SerializeField]
	private MapNullable<BaseCharacterLogic> m_owner;

	[SerializeField]
	private SelfManagedVfxNullable m_explodeVFX;

	[SerializeField]
	private AK.Wwise.Event m_explodeEvent;

	public AOEDamageDealer DamageDealer => m_aoeDamageDealer;

	public LayerMask LayerMask => m_layerMask;

	public TargetBitMask TargetMask => m_targetBitMask;

	public MapNullable<BaseCharacterLogic> Owner => m_owner;

	private void Awake()
	{
		// Any owner set in the inspector is replaced here by the default value on every Awake.
		m_owner = default(MapNullable<BaseCharacterLogic>);
		m_aoeDamageDealer.DamageHandler = new DamageHandler();
	}

	public void Activate()
	{
		// The position is read once, so the effect, the sound's object and the damage all use the
		// same point.
		Vector3 position = base.transform.position;
		BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_explodeVFX.Value).Pop().Play(position);
		m_explodeEvent.Post(base.gameObject);
		m_aoeDamageDealer.DealTo(this, position);
	}
}
