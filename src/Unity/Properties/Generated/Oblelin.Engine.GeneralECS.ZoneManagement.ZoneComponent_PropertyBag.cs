/*
 * Lets Unity Properties visitors get and set the Zone field of ZoneComponent, a ConfigId, under
 * the name Zone.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.ZoneManagement;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the zone an entity belongs to.
	/// </summary>
	internal class Oblelin_Engine_GeneralECS_ZoneManagement_ZoneComponent_PropertyBag : ContainerPropertyBag<ZoneComponent>
	{
		public Oblelin_Engine_GeneralECS_ZoneManagement_ZoneComponent_PropertyBag()
		{
			AddProperty(new Zone_Property());
		}

		class Zone_Property : Property<ZoneComponent, ConfigId>
		{
			public override string Name { get { return "Zone"; } }
			public override bool IsReadOnly { get { return false; } }
			public override ConfigId GetValue(ref ZoneComponent container) => container.Zone;
			/// <summary>
			/// The container comes by ref, so the new ConfigId replaces the caller's Zone, and the
			/// ConfigId bag reaches the halves of that id.
			/// </summary>
			public override void SetValue(ref ZoneComponent container, ConfigId value) => container.Zone = value;
		}
	}
}
