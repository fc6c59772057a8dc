/*
 * Exposes InteractableObjectData's Disabled flag to Unity.Properties as a writable boolean, so
 * each entry of ZoneData's interactables dictionary can be visited down to this flag.
 */
using Oblelin.Game.Interactions;

namespace Unity.Properties.Generated
{
	internal class Oblelin_Game_Interactions_InteractableObjectData_PropertyBag : ContainerPropertyBag<InteractableObjectData>
	{
		public Oblelin_Game_Interactions_InteractableObjectData_PropertyBag()
		{
			AddProperty(new Disabled_Property());
		}

		class Disabled_Property : Property<InteractableObjectData, bool>
		{
			public override string Name { get { return "Disabled"; } }
			public override bool IsReadOnly { get { return false; } }
			public override bool GetValue(ref InteractableObjectData container) => container.Disabled;
			public override void SetValue(ref InteractableObjectData container, bool value) => container.Disabled = value;
		}
	}
}
