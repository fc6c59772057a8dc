/*
 * Lets Unity Properties visitors get and set the LanguageCode string of OblelinGeneralSettings
 * under the name LanguageCode.
 */
using Oblelin.Engine;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the saved language code.
	/// </summary>
	internal class Oblelin_Engine_OblelinGeneralSettings_PropertyBag : ContainerPropertyBag<OblelinGeneralSettings>
	{
		public Oblelin_Engine_OblelinGeneralSettings_PropertyBag()
		{
			AddProperty(new LanguageCode_Property());
		}

		class LanguageCode_Property : Property<OblelinGeneralSettings, string>
		{
			/// <summary>
			/// Lookups by name use this exact string.
			/// </summary>
			public override string Name { get { return "LanguageCode"; } }
			public override bool IsReadOnly { get { return false; } }
			public override string GetValue(ref OblelinGeneralSettings container) => container.LanguageCode;
			/// <summary>
			/// The string is stored as given, and nothing here checks that it names a known
			/// language.
			/// </summary>
			public override void SetValue(ref OblelinGeneralSettings container, string value) => container.LanguageCode = value;
		}
	}
}
