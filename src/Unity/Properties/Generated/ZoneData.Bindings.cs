/*
 * Exposes ZoneData's three private dictionaries to Unity.Properties: interactables, destructibles
 * and scriptable events, each keyed by UniqueId. Before adding each property, the constructor
 * registers a dictionary bag for that exact dictionary type, so visitors can walk the entries and
 * descend into the value types exposed by the other bags. Because the fields are non-public, each
 * property is built from a FieldInfo that reflection looks up by name.
 */
using Oblelin.Engine;
using System.Collections.Generic;
using System.Reflection;
using Oblelin.Game.Destructibles;
using Oblelin.Game.Interactions;
using Oblelin.Game.ZoneManagement;

namespace Unity.Properties.Generated
{
	internal class Oblelin_Game_ZoneManagement_ZoneData_PropertyBag : ContainerPropertyBag<ZoneData>
	{
		public Oblelin_Game_ZoneManagement_ZoneData_PropertyBag()
		{
			PropertyBag.RegisterDictionary<ZoneData, Dictionary<UniqueId, InteractableObjectData>, UniqueId, InteractableObjectData>();
			AddProperty(new m_interactables());
			PropertyBag.RegisterDictionary<ZoneData, Dictionary<UniqueId, DestructibleData>, UniqueId, DestructibleData>();
			AddProperty(new m_destructibles());
			PropertyBag.RegisterDictionary<ZoneData, Dictionary<UniqueId, ScriptableEventData>, UniqueId, ScriptableEventData>();
			AddProperty(new m_scriptableEvents());
		}

		class m_interactables : ReflectedMemberProperty<ZoneData, Dictionary<UniqueId, InteractableObjectData>>
		{
			/// <summary>
			/// The string must match the private field's name exactly; after a rename GetField
			/// returns null and no field is bound.
			/// </summary>
			public m_interactables() : base(typeof(ZoneData).GetField("m_interactables", BindingFlags.Instance | BindingFlags.NonPublic), "m_interactables") { }
		}

		class m_destructibles : ReflectedMemberProperty<ZoneData, Dictionary<UniqueId, DestructibleData>>
		{
			public m_destructibles() : base(typeof(ZoneData).GetField("m_destructibles", BindingFlags.Instance | BindingFlags.NonPublic), "m_destructibles") { }
		}

		class m_scriptableEvents : ReflectedMemberProperty<ZoneData, Dictionary<UniqueId, ScriptableEventData>>
		{
			public m_scriptableEvents() : base(typeof(ZoneData).GetField("m_scriptableEvents", BindingFlags.Instance | BindingFlags.NonPublic), "m_scriptableEvents") { }
		}
	}
}
