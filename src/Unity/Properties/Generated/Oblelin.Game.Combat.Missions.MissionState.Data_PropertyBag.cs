/*
 * Builds the Unity.Properties bag for MissionState.Data, whose one property is the list of
 * MissionData entries.
 */
using System.Collections.Generic;
using Oblelin.Game.Combat.Missions;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the saved missions.
	/// </summary>
	internal class Oblelin_Game_Combat_Missions_MissionState_Data_PropertyBag : ContainerPropertyBag<MissionState.Data>
	{
		public Oblelin_Game_Combat_Missions_MissionState_Data_PropertyBag()
		{
			// Registers the bag for List<MissionData> so that a visitor can step into each element
			// of the list.
			PropertyBag.RegisterList<MissionState.Data, List<MissionData>, MissionData>();
			AddProperty(new Missions_Property());
		}

		class Missions_Property : Property<MissionState.Data, List<MissionData>>
		{
			public override string Name { get { return "Missions"; } }
			public override bool IsReadOnly { get { return false; } }
			public override List<MissionData> GetValue(ref MissionState.Data container) => container.Missions;
			public override void SetValue(ref MissionState.Data container, List<MissionData> value) => container.Missions = value;
		}
	}
}
