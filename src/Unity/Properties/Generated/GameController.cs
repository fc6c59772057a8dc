/*
 * Registers property bags for two save-related containers. The AutosaveSettings bag exposes
 * MaxCount and the SlotCurrentIndexArray int array, and registers a list bag for int[] first so
 * visitors can step into the array's elements. GameDataEntry gets a bag with no properties, so
 * visiting it yields nothing.
 */
using Oblelin.Game.SaveLoad;

namespace Unity.Properties.Generated
{
	internal class Oblelin_Game_SaveLoad_AutosaveSettings_PropertyBag : ContainerPropertyBag<AutosaveSettings>
	{
		public Oblelin_Game_SaveLoad_AutosaveSettings_PropertyBag()
		{
			AddProperty(new MaxCount_Property());
			// Lets visitors treat int[] as a list of int elements when they reach
			// SlotCurrentIndexArray.
			PropertyBag.RegisterList<AutosaveSettings, int[], int>();
			AddProperty(new SlotCurrentIndexArray_Property());
		}

		class MaxCount_Property : Property<AutosaveSettings, int>
		{
			public override string Name { get { return "MaxCount"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int GetValue(ref AutosaveSettings container) => container.MaxCount;
			public override void SetValue(ref AutosaveSettings container, int value) => container.MaxCount = value;
		}

		class SlotCurrentIndexArray_Property : Property<AutosaveSettings, int[]>
		{
			public override string Name { get { return "SlotCurrentIndexArray"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int[] GetValue(ref AutosaveSettings container) => container.SlotCurrentIndexArray;
			/// <summary>
			/// Stores the array reference as given; a null array is passed through with no check
			/// here.
			/// </summary>
			public override void SetValue(ref AutosaveSettings container, int[] value) => container.SlotCurrentIndexArray = value;
		}
	}

	internal class Oblelin_Game_SaveLoad_GameDataEntry_PropertyBag : ContainerPropertyBag<GameDataEntry>
	{
		/// <summary>
		/// No properties are added, so no member of GameDataEntry is read or written through this
		/// bag.
		/// </summary>
		public Oblelin_Game_SaveLoad_GameDataEntry_PropertyBag()
		{
		}
	}
}
