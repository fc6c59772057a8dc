/*
 * Builds the Unity.Properties bag for the nested StatData type. It reaches StatData's private key
 * and value fields by reflection so that visitors can read and write one entry of the stats array.
 */
using System.Reflection;
using Oblelin.Game.Character;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes one stat key and its value.
	/// </summary>
	internal class Oblelin_Game_Character_CombatStatsComponent_StatData_PropertyBag : ContainerPropertyBag<CombatStatsComponent.StatData>
	{
		public Oblelin_Game_Character_CombatStatsComponent_StatData_PropertyBag()
		{
			AddProperty(new m_key());
			AddProperty(new m_value());
		}

		class m_key : ReflectedMemberProperty<CombatStatsComponent.StatData, StatKey>
		{
			/// <summary>
			/// GetField needs the exact private field name, so a rename on StatData must be
			/// mirrored here.
			/// </summary>
			public m_key() : base(typeof(CombatStatsComponent.StatData).GetField("m_key", BindingFlags.Instance | BindingFlags.NonPublic), "m_key") { }
		}

		class m_value : ReflectedMemberProperty<CombatStatsComponent.StatData, float>
		{
			public m_value() : base(typeof(CombatStatsComponent.StatData).GetField("m_value", BindingFlags.Instance | BindingFlags.NonPublic), "m_value") { }
		}
	}
}
