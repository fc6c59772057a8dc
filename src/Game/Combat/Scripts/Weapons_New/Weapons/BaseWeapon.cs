/*
 * Defines the weapon class hierarchy in three layers. The non-generic base holds the runtime state
 * every weapon shares: owner, physics and target masks, hand containers, animator, level and
 * rarity. The first generic layer binds a typed config and exposes it through BaseConfig. The
 * second generic layer adds a typed model. GetContainer turns an animation type into the matching
 * right-hand container taken from Containers.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.Item;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	public abstract class BaseWeapon : BaseInputUpdateable, IDamageSource, IOwner
	{
		public abstract BaseWeaponConfig BaseConfig { get; }

		public MapNullable<BaseCharacterLogic> Owner { get; set; }
		public LayerMask LayerMask { get; set; }
		public TargetBitMask TargetMask { get; set; }
		public IReadOnlyDictionary<int, Transform> Containers { get; set; }

		public virtual Animator Animator { get; set; }

		public virtual WeaponType Type => WeaponType.NONE;
		public virtual WeaponAnimationType AnimationType => WeaponAnimationType.NONE;
		public int Level { get; set; } = 1;
		public ItemRarity Rarity { get; set; } = ItemRarity.Common;
		public virtual void BackgroundUpdate() { }

		/// <summary>
		/// Each supported animation type reads its container id from HumanoidWeaponLogic and
		/// indexes Containers with it. NONE, or any type not listed, throws
		/// NotImplementedException.
		/// </summary>
		protected Transform GetContainer(WeaponAnimationType animationType) => animationType switch
		{
			WeaponAnimationType.PISTOL => Containers[HumanoidWeaponLogic.R_HAND_PISTOL_CONTAINER_ID],
			WeaponAnimationType.RIFLE => Containers[HumanoidWeaponLogic.R_HAND_RIFLE_CONTAINER_ID],
			WeaponAnimationType.HEAVY => Containers[HumanoidWeaponLogic.R_HAND_HEAVY_CONTAINER_ID],
			WeaponAnimationType.LAUNCHER => Containers[HumanoidWeaponLogic.R_HAND_LAUNCHER_CONTAINER_ID],
			_ => throw new NotImplementedException()
		};
	}

	public abstract class BaseWeapon<T> : BaseWeapon where T : BaseWeaponConfig
	{
		public T Config { get; }
		public override BaseWeaponConfig BaseConfig => Config;

		public BaseWeapon(T config)
		{
			Config = config;
		}
	}

	public abstract class BaseWeapon<T, W> : BaseWeapon<T> where T : BaseWeaponConfig where W : BaseWeaponModel
	{
		public BaseWeapon(T config) : base(config) { }

		public override BaseWeaponConfig BaseConfig => Config;

		/// <summary>
		/// Only subclasses can assign this, and nothing at this level does, so it stays null until
		/// a subclass sets it.
		/// </summary>
		public W Model { get; protected set; }
	}
}
