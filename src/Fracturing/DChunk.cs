/*
 * Stores one fracture chunk's serialized physics, object and id data plus a static flag.
 * DAssetFamily reads the flag to count static chunks and make their body kinematic, and
 * DRigidBodyDisolve clears it.
 */
using UnityEngine;

namespace Fracturing
{
   public class DChunk : MonoBehaviour
   {
      #region Private Fields
      [SerializeField] private DChunkPhysicsData m_physicsData;
      [SerializeField] private DChunkObjectData m_objectData;
      [SerializeField] private DChunkData m_data;
      [SerializeField] private bool m_isStatic;
      #endregion

      #region Public Methods
      public bool GetIsStatic()
      {
         return m_isStatic;
      }

      public void SetIsStatic(bool value)
      {
         m_isStatic = value;
      }
      
      public DChunkData GetData()
      {
         return m_data;
      }

      public DChunkObjectData GetObjectData()
      {
         return m_objectData;
      }

      public DChunkPhysicsData GetPhysicsData()
      {
         return m_physicsData;
      }

      public void SetData(DChunkData data)
      {
         m_data = data;
      }

      public void SetObjectData(DChunkObjectData data)
      {
         m_objectData = data;
      }

      public void SetPhysicsData(DChunkPhysicsData data)
      {
         m_physicsData = data;
      }
      #endregion
      #region Monobehaviour Methods
      /// <summary>
      /// Only static chunks are outlined: the filter's shared mesh is drawn as a white wireframe at
      /// the chunk's world pose. This requires the object data's filter to be set.
      /// </summary>
      private void OnDrawGizmos()
      {
         if (!m_isStatic)
            return;

         Mesh mesh = m_objectData.GetFilter().sharedMesh;
         Gizmos.color = Color.white;
         Gizmos.DrawWireMesh(mesh, transform.position, transform.rotation, transform.lossyScale);
      }
      #endregion
   }
}
