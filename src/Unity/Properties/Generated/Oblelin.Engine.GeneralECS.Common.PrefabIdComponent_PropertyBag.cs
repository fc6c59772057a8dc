/*
 * Lets Unity Properties visitors get and set the AssetGUID string of PrefabIdComponent under the
 * name AssetGUID.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the GUID of an entity's prefab asset.
	/// </summary>
	internal class Oblelin_Engine_GeneralECS_Common_PrefabIdComponent_PropertyBag : ContainerPropertyBag<PrefabIdComponent>
	{
		public Oblelin_Engine_GeneralECS_Common_PrefabIdComponent_PropertyBag()
		{
			AddProperty(new AssetGUID_Property());
		}

		class AssetGUID_Property : Property<PrefabIdComponent, string>
		{
			/// <summary>
			/// Lookups by name use this exact string.
			/// </summary>
			public override string Name { get { return "AssetGUID"; } }
			public override bool IsReadOnly { get { return false; } }
			public override string GetValue(ref PrefabIdComponent container) => container.AssetGUID;
			/// <summary>
			/// Any string is stored as given, and nothing here checks that it is a valid GUID.
			/// </summary>
			public override void SetValue(ref PrefabIdComponent container, string value) => container.AssetGUID = value;
		}
	}
}
