/*
 * Lets Unity Properties visitors get and set the Icon sprite of BaseNpcIconComponent under the
 * name Icon.
 */
using UnityEngine;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the icon sprite of a base NPC.
	/// </summary>
	internal class BaseNpcIconComponent_PropertyBag : ContainerPropertyBag<BaseNpcIconComponent>
	{
		public BaseNpcIconComponent_PropertyBag()
		{
			AddProperty(new Icon_Property());
		}

		class Icon_Property : Property<BaseNpcIconComponent, Sprite>
		{
			public override string Name { get { return "Icon"; } }
			/// <summary>
			/// The property is not read-only, so visitors may assign a new sprite through SetValue.
			/// </summary>
			public override bool IsReadOnly { get { return false; } }
			public override Sprite GetValue(ref BaseNpcIconComponent container) => container.Icon;
			public override void SetValue(ref BaseNpcIconComponent container, Sprite value) => container.Icon = value;
		}
	}
}
