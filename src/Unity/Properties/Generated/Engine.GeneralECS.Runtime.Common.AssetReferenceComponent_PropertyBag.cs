/*
 * Lets Unity Properties visitors get and set the AssetReference held in the Reference field of
 * AssetReferenceComponent, looked up by the name Reference.
 */
using Engine.GeneralECS.Runtime.Common;
using UnityEngine.AddressableAssets;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the asset an entity was made from.
	/// </summary>
	internal class Engine_GeneralECS_Runtime_Common_AssetReferenceComponent_PropertyBag : ContainerPropertyBag<AssetReferenceComponent>
	{
		public Engine_GeneralECS_Runtime_Common_AssetReferenceComponent_PropertyBag()
		{
			AddProperty(new Reference_Property());
		}

		class Reference_Property : Property<AssetReferenceComponent, AssetReference>
		{
			/// <summary>
			/// Lookups by name must use this exact string.
			/// </summary>
			public override string Name { get { return "Reference"; } }
			public override bool IsReadOnly { get { return false; } }
			/// <summary>
			/// The container comes by ref, so SetValue replaces the reference on the caller's
			/// component and not on a copy.
			/// </summary>
			public override AssetReference GetValue(ref AssetReferenceComponent container) => container.Reference;
			public override void SetValue(ref AssetReferenceComponent container, AssetReference value) => container.Reference = value;
		}
	}
}
