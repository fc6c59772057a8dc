/*
 * Lets Unity Properties visitors read and write the two fields of
 * CustomizationComponent.ColorScheme: the customization part it applies to and the scheme config
 * it picks. PartType is added before Scheme, and visitors see them in that order.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.CharacterCustomization;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes which colour scheme a customization part uses.
	/// </summary>
	internal class CustomizationComponent_ColorScheme_PropertyBag : ContainerPropertyBag<CustomizationComponent.ColorScheme>
	{
		public CustomizationComponent_ColorScheme_PropertyBag()
		{
			AddProperty(new PartType_Property());
			AddProperty(new Scheme_Property());
		}

		class PartType_Property : Property<CustomizationComponent.ColorScheme, CustomizationPartType>
		{
			public override string Name { get { return "PartType"; } }
			public override bool IsReadOnly { get { return false; } }
			/// <summary>
			/// The container comes by ref, so SetValue changes the caller's ColorScheme and not a
			/// copy.
			/// </summary>
			public override CustomizationPartType GetValue(ref CustomizationComponent.ColorScheme container) => container.PartType;
			public override void SetValue(ref CustomizationComponent.ColorScheme container, CustomizationPartType value) => container.PartType = value;
		}

		class Scheme_Property : Property<CustomizationComponent.ColorScheme, ConfigId>
		{
			public override string Name { get { return "Scheme"; } }
			public override bool IsReadOnly { get { return false; } }
			/// <summary>
			/// Scheme is a ConfigId, and that type's own bag exposes its two halves.
			/// </summary>
			public override ConfigId GetValue(ref CustomizationComponent.ColorScheme container) => container.Scheme;
			public override void SetValue(ref CustomizationComponent.ColorScheme container, ConfigId value) => container.Scheme = value;
		}
	}
}
