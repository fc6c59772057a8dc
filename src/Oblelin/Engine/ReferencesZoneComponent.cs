/*
 * Zone data holding an Odin-serialized map from unique id to placement metadata, exposed
 * read-only. ReferenceManager and StaticReferencesManager both read it when they collect static
 * references.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine
{
	[Serializable]
	public class ReferencesZoneComponent : IZoneComponent
	{
		[HideInInspector]
		public IReadOnlyDictionary<UniqueId, ReferencedObjectMeta> References => m_references;

		[OdinSerialize, SerializeField]
		private Dictionary<UniqueId, ReferencedObjectMeta> m_references = new();
	}
}
