/*
 * Gives PreviewAuraInstanceComponent a Unity.Properties bag with a single writable property that
 * hands over the GameObject reference itself, read and set directly on the container.
 */
using Oblelin.Game.BaseCamp;
using UnityEngine;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the game object that shows an aura preview.
	/// </summary>
	internal class Oblelin_Game_BaseCamp_PreviewAuraInstanceComponent_PropertyBag : ContainerPropertyBag<PreviewAuraInstanceComponent>
	{
		public Oblelin_Game_BaseCamp_PreviewAuraInstanceComponent_PropertyBag()
		{
			AddProperty(new Instance_Property());
		}

		class Instance_Property : Property<PreviewAuraInstanceComponent, GameObject>
		{
			public override string Name { get { return "Instance"; } }
			public override bool IsReadOnly { get { return false; } }
			public override GameObject GetValue(ref PreviewAuraInstanceComponent container) => container.Instance;
			/// <summary>
			/// Setting null clears the reference; no GameObject is created or destroyed here.
			/// </summary>
			public override void SetValue(ref PreviewAuraInstanceComponent container, GameObject value) => container.Instance = value;
		}
	}
}
