/*
 * Builds the Unity.Properties bag for MissionData. It exposes three private fields through
 * reflection, the status, the config name string and the LazyConfig, and visitors reach them in
 * that order.
 */
using System.Reflection;
using Oblelin.Engine;
using Oblelin.Game.Combat.Missions;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes a mission's status, its config name and its config.
	/// </summary>
	internal class Oblelin_Game_Combat_Missions_MissionData_PropertyBag : ContainerPropertyBag<MissionData>
	{
		public Oblelin_Game_Combat_Missions_MissionData_PropertyBag()
		{
			AddProperty(new m_missionStatus());
			AddProperty(new m_missionConfigName());
			AddProperty(new m_config());
		}

		class m_missionStatus : ReflectedMemberProperty<MissionData, MissionStatus>
		{
			/// <summary>
			/// Each name passed to GetField must match MissionData's private field exactly, since
			/// these flags find only non-public instance fields.
			/// </summary>
			public m_missionStatus() : base(typeof(MissionData).GetField("m_missionStatus", BindingFlags.Instance | BindingFlags.NonPublic), "m_missionStatus") { }
		}

		class m_missionConfigName : ReflectedMemberProperty<MissionData, string>
		{
			public m_missionConfigName() : base(typeof(MissionData).GetField("m_missionConfigName", BindingFlags.Instance | BindingFlags.NonPublic), "m_missionConfigName") { }
		}

		class m_config : ReflectedMemberProperty<MissionData, LazyConfig>
		{
			public m_config() : base(typeof(MissionData).GetField("m_config", BindingFlags.Instance | BindingFlags.NonPublic), "m_config") { }
		}
	}
}
