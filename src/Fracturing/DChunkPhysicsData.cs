/*
 * Serializable per-chunk physics values fixed by the constructor. DAssetFamily multiplies the
 * asset's Mass by the volume to get a chunk's mass; the relative volume and center of mass are
 * stored and returned unchanged.
 */
using System;
using UnityEngine;

namespace Fracturing
{
   [Serializable]
   public struct DChunkPhysicsData
   {
      #region Private Fields
      [SerializeField] private float m_volume;
      [SerializeField] private float m_relativeVolume;

      [SerializeField] private Vector3 m_centerOfMass;
      #endregion

      public float GetVolume()
      {
         return m_volume;
      }

      public float GetRelativeVolume()
      {
         return m_relativeVolume;
      }

      public Vector3 GetCenterOfMass()
      {
         return m_centerOfMass;
      }

      public DChunkPhysicsData(float volume, float relativeVolume, Vector3 centerOfMass)
      {
         m_volume = volume;
         m_relativeVolume = relativeVolume;
         m_centerOfMass = centerOfMass;
      }
   }
}
