/*
 * Lets Unity Properties visitors read and write the two long fields, m_high and m_low, that
 * together make up a ConfigId.
 */
using Oblelin.Engine.Database;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the two halves of a config id.
	/// </summary>
	internal class Oblelin_Engine_Database_ConfigId_PropertyBag : ContainerPropertyBag<ConfigId>
	{
		public Oblelin_Engine_Database_ConfigId_PropertyBag()
		{
			// Both halves are added, because an id restored from only one of them would differ.
			AddProperty(new m_high_Property());
			AddProperty(new m_low_Property());
		}

		class m_high_Property : Property<ConfigId, long>
		{
			public override string Name { get { return "m_high"; } }
			public override bool IsReadOnly { get { return false; } }
			public override long GetValue(ref ConfigId container) => container.m_high;
			/// <summary>
			/// ConfigId is passed by ref, so the write reaches the caller's id and not a copy.
			/// </summary>
			public override void SetValue(ref ConfigId container, long value) => container.m_high = value;
		}

		class m_low_Property : Property<ConfigId, long>
		{
			public override string Name { get { return "m_low"; } }
			public override bool IsReadOnly { get { return false; } }
			public override long GetValue(ref ConfigId container) => container.m_low;
			public override void SetValue(ref ConfigId container, long value) => container.m_low = value;
		}
	}
}
