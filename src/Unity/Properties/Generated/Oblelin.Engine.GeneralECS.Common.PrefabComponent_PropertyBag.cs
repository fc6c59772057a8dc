/*
 * Lets Unity Properties visitors get and set PrefabId, the AssetReference of PrefabComponent,
 * under the name PrefabId.
 */
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine.AddressableAssets;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the prefab asset of an entity.
	/// </summary>
	internal class Oblelin_Engine_GeneralECS_Common_PrefabComponent_PropertyBag : ContainerPropertyBag<PrefabComponent>
	{
		public Oblelin_Engine_GeneralECS_Common_PrefabComponent_PropertyBag()
		{
			AddProperty(new PrefabId_Property());
		}

		class PrefabId_Property : Property<PrefabComponent, AssetReference>
		{
			/// <summary>
			/// Lookups by name must use this exact string.
			/// </summary>
			public override string Name { get { return "PrefabId"; } }
			public override bool IsReadOnly { get { return false; } }
			public override AssetReference GetValue(ref PrefabComponent container) => container.PrefabId;
			/// <summary>
			/// The container is taken by ref, so the new reference lands on the caller's component.
			/// </summary>
			public override void SetValue(ref PrefabComponent container, AssetReference value) => container.PrefabId = value;
		}
	}
}
