using System.Reflection;
using Oblelin.Engine;
using Oblelin.Engine.Database;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the config id that a unique id wraps.
	/// </summary>
	internal class Oblelin_Engine_UniqueId_PropertyBag : ContainerPropertyBag<UniqueId>
	{
		public Oblelin_Engine_UniqueId_PropertyBag()
		{
			AddProperty(new m_value());
		}

		class m_value : ReflectedMemberProperty<UniqueId, ConfigId>
		{
			public m_value() : base(typeof(UniqueId).GetField("m_value", BindingFlags.Instance | BindingFlags.NonPublic), "m_value") { }
		}
	}
}
