/*
 * Base component for targeting behaviour that holds an inspector-set layer mask and target bit
 * mask, plus the owning character, for subclasses to read.
 */
using General.DataStructures;
using UnityEngine;
using Game.General.Scripts.Player.Base;
using Oblelin.Engine.General.Runtime.BitMasks;

namespace Game.Combat.Scripts.Base {
	public abstract class BaseTargetingLogic : MonoBehaviour {
		[SerializeField] private LayerMask m_layerMask;
		[SerializeField] private TargetBitMask m_targetBitMask;

		protected MapNullable<BaseCharacterLogic> OwnerNullable { get; private set; }

		public BaseCharacterLogic Owner {
			// Owner can be written but not read; the value is wrapped in a MapNullable, and
			// subclasses reach it through OwnerNullable.
			set => OwnerNullable = new MapNullable<BaseCharacterLogic>(value);
		}

		public LayerMask LayerMask {
			get => m_layerMask;
			set => m_layerMask = value;
		}

		public TargetBitMask TargetBitMask {
			get => m_targetBitMask;
			set => m_targetBitMask = value;
		}
	}
}
