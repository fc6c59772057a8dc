/*
 * Exposes LazyConfig's private m_id field, a ConfigId, as the only property in its bag, read and
 * written through reflection.
 */
using System.Reflection;
using Oblelin.Engine;
using Oblelin.Engine.Database;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the id of a lazily loaded config.
	/// </summary>
	internal class Oblelin_Engine_LazyConfig_PropertyBag : ContainerPropertyBag<LazyConfig>
	{
		public Oblelin_Engine_LazyConfig_PropertyBag()
		{
			AddProperty(new m_id());
		}

		class m_id : ReflectedMemberProperty<LazyConfig, ConfigId>
		{
			/// <summary>
			/// The field is found by its name string, so renaming m_id means changing this string
			/// too.
			/// </summary>
			public m_id() : base(typeof(LazyConfig).GetField("m_id", BindingFlags.Instance | BindingFlags.NonPublic), "m_id") { }
		}
	}
}
