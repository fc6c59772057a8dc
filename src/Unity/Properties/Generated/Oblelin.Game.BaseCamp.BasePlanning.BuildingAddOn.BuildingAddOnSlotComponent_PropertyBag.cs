/*
 * Registers a Unity.Properties bag for BuildingAddOnSlotComponent so that property visitors can
 * read and write its two private fields through reflection, in the order the constructor adds
 * them.
 */
using System.Reflection;
using Oblelin.Engine.Database;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the config id and the index of a building add-on slot.
	/// </summary>
	internal class Oblelin_Game_BaseCamp_BasePlanning_BuildingAddOn_BuildingAddOnSlotComponent_PropertyBag : ContainerPropertyBag<BuildingAddOnSlotComponent>
	{
		public Oblelin_Game_BaseCamp_BasePlanning_BuildingAddOn_BuildingAddOnSlotComponent_PropertyBag()
		{
			AddProperty(new m_id());
			AddProperty(new m_slotIndex());
		}

		class m_id : ReflectedMemberProperty<BuildingAddOnSlotComponent, ConfigId>
		{
			/// <summary>
			/// The name string must match the private field exactly, because GetField with these
			/// flags finds only non-public instance fields.
			/// </summary>
			public m_id() : base(typeof(BuildingAddOnSlotComponent).GetField("m_id", BindingFlags.Instance | BindingFlags.NonPublic), "m_id") { }
		}

		class m_slotIndex : ReflectedMemberProperty<BuildingAddOnSlotComponent, int>
		{
			public m_slotIndex() : base(typeof(BuildingAddOnSlotComponent).GetField("m_slotIndex", BindingFlags.Instance | BindingFlags.NonPublic), "m_slotIndex") { }
		}
	}
}
