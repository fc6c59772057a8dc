/*
 * Lets Unity Properties visitors read and write both fields of ConfigComponent: Value, the
 * EntityConfig, and Version, an int. Value is added first, so visitors see it before Version.
 */
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Engine.GeneralECS.Common;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the config an entity was made from and the config version it was built with.
	/// </summary>
	internal class Engine_GeneralECS_Runtime_Common_ConfigComponent_PropertyBag : ContainerPropertyBag<ConfigComponent>
	{
		public Engine_GeneralECS_Runtime_Common_ConfigComponent_PropertyBag()
		{
			AddProperty(new Value_Property());
			AddProperty(new Version_Property());
		}

		class Value_Property : Property<ConfigComponent, EntityConfig>
		{
			/// <summary>
			/// Lookups by name use the exact strings Value and Version.
			/// </summary>
			public override string Name { get { return "Value"; } }
			public override bool IsReadOnly { get { return false; } }
			public override EntityConfig GetValue(ref ConfigComponent container) => container.Value;
			public override void SetValue(ref ConfigComponent container, EntityConfig value) => container.Value = value;
		}

		class Version_Property : Property<ConfigComponent, int>
		{
			public override string Name { get { return "Version"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int GetValue(ref ConfigComponent container) => container.Version;
			/// <summary>
			/// Writes land on the caller's component, because the container comes by ref.
			/// </summary>
			public override void SetValue(ref ConfigComponent container, int value) => container.Version = value;
		}
	}
}
