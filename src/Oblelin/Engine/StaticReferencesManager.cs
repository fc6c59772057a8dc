/*
 * Answers id-to-metadata queries from static data alone, with no runtime events. The first query
 * builds a cache from every zone's reference list and from its placed objects that have a
 * ReferenceId. Misses fall back to a scan of ReferenceAsset objects, and InvalidateCache makes the
 * next query rebuild the cache.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Engine
{
	public class StaticReferencesManager : Singleton<StaticReferencesManager>
	{
		private Dictionary<UniqueId, ReferencedObjectMeta> m_references;

		/// <summary>
		/// Zone objects get unit scale and their zone's id, the same as in
		/// ReferenceManager.LoadStatics.
		/// </summary>
		private void CreateCache()
		{
			m_references = new Dictionary<UniqueId, ReferencedObjectMeta>();

			var zones = ObjectDatabase.Instance.GetObjectsList<Zone>();
			foreach (var zone in zones)
			{
				if (zone.TryGetComponent<ReferencesZoneComponent>(out var zoneComponent))
				{
					foreach (var reference in zoneComponent.References)
					{
						m_references.Add(reference.Key, reference.Value);
					}
				}

				if (zone.TryGetComponent<ZoneObjectsComponent>(out var objectsComponent))
				{
					foreach (var zoneObject in objectsComponent.Objects)
					{
						if (zoneObject.ReferenceId == UniqueId.Empty)
						{
							continue;
						}

						m_references.Add(zoneObject.ReferenceId, new ReferencedObjectMeta
						{
							Position = zoneObject.Position,
							Rotation = zoneObject.Rotation,
							Scale = Vector3.one,
							ZoneId = zone.Id
						});
					}
				}
			}
		}

		public bool TryGetValue(UniqueId id, out ReferencedObjectMeta meta)
		{
			if (m_references == null)
			{
				CreateCache();
			}

			if (m_references.TryGetValue(id, out meta))
			{
				return true;
			}

			// Reference assets are not cached; each miss walks the full list and returns the first
			// asset with a matching id.
			var references = ObjectDatabase.Instance.GetObjectsList<ReferenceAsset>();
			foreach (var reference in references)
			{
				if (reference.Value == id)
				{
					meta = reference.Meta;
					return true;
				}
			}

			// meta here still holds the default value from the failed dictionary lookup.
			return false;
		}

		public void InvalidateCache()
		{
			// Changes to zone data are seen only after this, since the cache is otherwise built
			// once.
			m_references = null;
		}
	}
}
