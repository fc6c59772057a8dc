/*
 * Lets Unity Properties visitors read and write the Value field of DestroyOnHarvestComponent, a
 * GameObject reference, by name.
 */
using Assets.Game.General.Scripts.Quest;
using UnityEngine;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the game object to destroy when its entity is harvested.
	/// </summary>
	internal class Assets_Game_General_Scripts_Quest_DestroyOnHarvestComponent_PropertyBag : ContainerPropertyBag<DestroyOnHarvestComponent>
	{
		public Assets_Game_General_Scripts_Quest_DestroyOnHarvestComponent_PropertyBag()
		{
			AddProperty(new Value_Property());
		}

		class Value_Property : Property<DestroyOnHarvestComponent, GameObject>
		{
			/// <summary>
			/// Lookups by name must use this exact string.
			/// </summary>
			public override string Name { get { return "Value"; } }
			public override bool IsReadOnly { get { return false; } }
			/// <summary>
			/// Both accessors take the container by ref, so SetValue writes into the caller's
			/// instance rather than into a copy.
			/// </summary>
			public override GameObject GetValue(ref DestroyOnHarvestComponent container) => container.Value;
			public override void SetValue(ref DestroyOnHarvestComponent container, GameObject value) => container.Value = value;
		}
	}
}
