/*
 * Lets Unity Properties visitors reach the three non-public list fields of CustomizationComponent
 * by reflection on their field names: part ids, colour schemes and set ids. Each list type is
 * registered with the property bag system before its property is added, so visitors can walk the
 * list elements.
 */
using System.Collections.Generic;
using System.Reflection;
using Oblelin.Engine.Database;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the part, colour scheme and set ids of a character customization.
	/// </summary>
	internal class CustomizationComponent_PropertyBag : ContainerPropertyBag<CustomizationComponent>
	{
		public CustomizationComponent_PropertyBag()
		{
			PropertyBag.RegisterList<CustomizationComponent, List<ConfigId>, ConfigId>();
			AddProperty(new m_partIds());
			// ColorScheme elements are then visited through their own bag.
			PropertyBag.RegisterList<CustomizationComponent, List<CustomizationComponent.ColorScheme>, CustomizationComponent.ColorScheme>();
			AddProperty(new m_colorSchemes());
			PropertyBag.RegisterList<CustomizationComponent, List<ConfigId>, ConfigId>();
			AddProperty(new m_setIds());
		}

		class m_partIds : ReflectedMemberProperty<CustomizationComponent, List<ConfigId>>
		{
			/// <summary>
			/// This string must equal the non-public field's name exactly, or GetField returns
			/// null.
			/// </summary>
			public m_partIds() : base(typeof(CustomizationComponent).GetField("m_partIds", BindingFlags.Instance | BindingFlags.NonPublic), "m_partIds") { }
		}

		class m_colorSchemes : ReflectedMemberProperty<CustomizationComponent, List<CustomizationComponent.ColorScheme>>
		{
			public m_colorSchemes() : base(typeof(CustomizationComponent).GetField("m_colorSchemes", BindingFlags.Instance | BindingFlags.NonPublic), "m_colorSchemes") { }
		}

		class m_setIds : ReflectedMemberProperty<CustomizationComponent, List<ConfigId>>
		{
			public m_setIds() : base(typeof(CustomizationComponent).GetField("m_setIds", BindingFlags.Instance | BindingFlags.NonPublic), "m_setIds") { }
		}
	}
}
