/*
 * Editor-creatable asset holding the settings for fracturing a mesh: the source mesh, rigid body
 * prefab, seed, chunk count, chunk health, inside and sub materials, and collider scale. IsValid
 * reports whether the required references and counts are usable.
 */
using UnityEngine;

namespace Fracturing
{
   [CreateAssetMenu(fileName = FILE_NAME, menuName = MENU_NAME, order = 0)]
   [System.Serializable]
   public class DConfig : ScriptableObject
   {
      #region Constants
      private const string FILE_NAME = "DConfig";
      private const string MENU_NAME = "Destructable config";
      
      #endregion

      #region Serialized Variables
      [SerializeField] private Mesh m_mesh;
      [SerializeField] private DRigidBody m_rigidBodyPrefab;
      [SerializeField] private uint m_seed;
      /// <summary>
      /// Min only clamps in the Inspector; IsValid also rejects counts of 1 or less.
      /// </summary>
      [SerializeField] [Min(2f)] private int m_chunksCount;
      [SerializeField] [Min(0.01f)] private float m_chunkHealth = 1f;
      [SerializeField] private Material m_insideMaterial;
      [SerializeField] private Material[] m_subMaterials = new Material[0];
      [SerializeField] [Min(0.01f)] private float m_colliderScale = 0.3f;

      #endregion

      #region Property
      public float ColliderScale => m_colliderScale;

      #endregion

      #region Public Methods
      public Mesh GetMesh()
      {
         return m_mesh;
      }

      public DRigidBody GetRigidBodyPrefab()
      {
         return m_rigidBodyPrefab;
      }

      public uint GetSeed()
      {
         return m_seed;
      }

      public int GetChunksCount()
      {
         return m_chunksCount;
      }

      public float GetChunkHealth()
      {
         return m_chunkHealth;
      }

      public Material GetInsideMaterial()
      {
         return m_insideMaterial;
      }

      public Material[] GetSubMaterials()
      {
         return m_subMaterials;
      }

      /// <summary>
      /// Returns false if the prefab, mesh or inside material is missing, if the chunk count is
      /// below 2, or if the sub-material array is empty or holds any null entry.
      /// </summary>
      public bool IsValid()
      {
         if (m_rigidBodyPrefab == null)
            return false;

         if (m_chunksCount <= 1)
            return false;

         if (m_mesh == null)
            return false;

         if (m_insideMaterial == null)
            return false;

         if (m_subMaterials.Length == 0)
            return false;
            
         foreach (Material item in m_subMaterials)
         {
            if (item == null)
               return false;
         }
            
         return true;
      }
      #endregion
   }
}
