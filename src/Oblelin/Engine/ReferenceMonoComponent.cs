/*
 * Registers a game object under its serialized unique id with ReferenceManager and removes that
 * entry on destruction. ReferencedObjectMeta is the per-id placement record of position, rotation,
 * scale and zone.
 */
using System;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Engine
{
	public class ReferenceMonoComponent : MonoBehaviour
	{
		[SerializeField]
		private UniqueId m_value;

		public UniqueId Value
		{
			get => m_value;
			set => m_value = value;
		}

		private void Awake()
		{
			// Empty ids are not registered, which is also the case when ReferenceManager adds this
			// component and only sets Value afterwards.
			if (m_value != UniqueId.Empty)
			{
				ReferenceManager.Instance.AddGameObject(m_value, gameObject);
			}
		}

		private void OnDestroy()
		{
			// Removes whatever object the id currently maps to, even one registered by another
			// component, and also runs for empty ids.
			ReferenceManager.Instance.RemoveGameObject(Value);
		}
	}

	public struct ReferencedObjectMeta
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;
		public ConfigId ZoneId;

		/// <summary>
		/// The operators use Unity's approximate Vector3 and Quaternion equality, while Equals
		/// compares exactly, so two metas can be == yet not Equals.
		/// </summary>
		public static bool operator ==(ReferencedObjectMeta lhs, ReferencedObjectMeta rhs) =>
			lhs.Position == rhs.Position && lhs.Rotation == rhs.Rotation &&
			lhs.Scale == rhs.Scale && lhs.ZoneId == rhs.ZoneId;

		public static bool operator !=(ReferencedObjectMeta lhs, ReferencedObjectMeta rhs) =>
			lhs.Position != rhs.Position || lhs.Rotation != rhs.Rotation ||
			lhs.Scale != rhs.Scale || lhs.ZoneId != rhs.ZoneId;

		public override bool Equals(object obj)
		{
			if (obj is ReferencedObjectMeta meta)
			{
				return Position.Equals(meta.Position) &&
				 Rotation.Equals(meta.Rotation) &&
				 Scale.Equals(meta.Scale) &&
				 ZoneId.Equals(meta.ZoneId);
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Folds the four field hashes in, in order, with a fixed seed and multiplier, matching
			// the exact fields Equals compares.
			var hashCode = 2053288490;
			hashCode = hashCode * -1521134295 + Position.GetHashCode();
			hashCode = hashCode * -1521134295 + Rotation.GetHashCode();
			hashCode = hashCode * -1521134295 + Scale.GetHashCode();
			hashCode = hashCode * -1521134295 + ZoneId.GetHashCode();
			return hashCode;
		}
	}
}
