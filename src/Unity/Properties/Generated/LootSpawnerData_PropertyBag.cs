using System.Reflection;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes how often a loot spawner was opened and whether it opens only once.
	/// </summary>
	internal class LootSpawnerData_PropertyBag : ContainerPropertyBag<LootSpawnerData>
	{
		public LootSpawnerData_PropertyBag()
		{
			AddProperty(new m_opened());
			AddProperty(new m_oneTimeOpen());
		}

		class m_opened : ReflectedMemberProperty<LootSpawnerData, int>
		{
			public m_opened() : base(typeof(LootSpawnerData).GetField("m_opened", BindingFlags.Instance | BindingFlags.NonPublic), "m_opened") { }
		}

		class m_oneTimeOpen : ReflectedMemberProperty<LootSpawnerData, bool>
		{
			public m_oneTimeOpen() : base(typeof(LootSpawnerData).GetField("m_oneTimeOpen", BindingFlags.Instance | BindingFlags.NonPublic), "m_oneTimeOpen") { }
		}
	}
}
