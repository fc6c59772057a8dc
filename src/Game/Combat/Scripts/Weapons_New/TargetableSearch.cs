/*
 * Narrows the base collider search to targets whose TargetMask is contained in a search mask. The
 * instance overrides filter with the TargetMask property and the inherited LayerMask. The static
 * overloads take both masks as arguments and filter through a local function capturing the given
 * mask.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
	public abstract class TargetableSearch<T> : MappedColliderSearch<T> where T : ITargetable
	{
		public TargetBitMask TargetMask { get; set; }

		private bool ValidateValue(T value)
		{
			// Reads the TargetMask property on each call, so changing it affects the next search.
			return TargetMask.Contains(value.TargetMask);
		}

		public override IList<T> GetTargets(Vector3 center, Vector3 forward, Vector3 up, float halfAngle, float radius)
		{
			return GetTargets(center, forward, up, halfAngle, radius, LayerMask, ValidateValue);
		}

		public override IList<Collider> GetColliders(Vector3 center, Vector3 forward, Vector3 up, float angle, float radius)
		{
			return GetColliders(center, forward, up, angle, radius, LayerMask, ValidateValue);
		}

		public static IList<T> GetTargets(Vector3 center, Vector3 forward, Vector3 up, float halfAngle, float radius, LayerMask layerMask, TargetBitMask targetMask)
		{
			return GetTargets(center, forward, up, halfAngle, radius, layerMask, Validation);

			bool Validation(T value)
			{
				return targetMask.Contains(value.TargetMask);
			}
		}

		public static IList<Collider> GetColliders(Vector3 center, Vector3 forward, Vector3 up, float angle, float radius, LayerMask layerMask, TargetBitMask targetMask)
		{
			return GetColliders(center, forward, up, angle, radius, layerMask, Validation);

			bool Validation(T value)
			{
				return targetMask.Contains(value.TargetMask);
			}
		}
	}
}
