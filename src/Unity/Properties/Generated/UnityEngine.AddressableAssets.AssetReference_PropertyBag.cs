/*
 * Builds a Unity.Properties bag for the Addressables AssetReference so that visitors can read and
 * write its private m_AssetGUID string by reflection.
 */
using System.Reflection;
using UnityEngine.AddressableAssets;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the GUID an asset reference points at.
	/// </summary>
	internal class UnityEngine_AddressableAssets_AssetReference_PropertyBag : ContainerPropertyBag<AssetReference>
	{
		public UnityEngine_AddressableAssets_AssetReference_PropertyBag()
		{
			AddProperty(new m_AssetGUID());
		}

		class m_AssetGUID : ReflectedMemberProperty<AssetReference, string>
		{
			/// <summary>
			/// This depends on the field name inside the Addressables package.
			/// </summary>
			public m_AssetGUID() : base(typeof(AssetReference).GetField("m_AssetGUID", BindingFlags.Instance | BindingFlags.NonPublic), "m_AssetGUID") { }
		}
	}
}
