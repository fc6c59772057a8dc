/*
 * Serialized holder linking a transform, DAsset and DAssetFamily, with plain getters and setters.
 */
using UnityEngine;

namespace Fracturing
{
   public class DRoot : MonoBehaviour
   {
      #region Serialized Fields
      [SerializeField] private Transform m_transform;
      [SerializeField] private DAsset m_asset;
      [SerializeField] private DAssetFamily m_assetFamily;
      #endregion
      #region Public Methods
      public Transform GetTransform() => m_transform;
      public DAsset GetAsset() => m_asset;
      public DAssetFamily GetAssetFamily() => m_assetFamily;

      public void SetTransform(Transform transform) => m_transform = transform;
      public void SetAsset(DAsset asset) => m_asset = asset;
      public void SetAssetFamily(DAssetFamily assetFamily) => m_assetFamily = assetFamily;
      #endregion

   }
}
