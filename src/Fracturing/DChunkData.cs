/*
 * Serializable wrapper around a chunk's numeric id, set through the constructor.
 */
using System;
using UnityEngine;

namespace Fracturing
{
   [Serializable]
   public struct DChunkData
   {
      [SerializeField] private uint m_id;

      public uint GetID()
      {
         return m_id;
      }
      
      public DChunkData(uint id) => m_id = id;
   }
}
