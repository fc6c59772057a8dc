/*
 * Holds the chunk prefabs, solver description, mass, chunk health and impact sound for one
 * fracturable object. Chunks are stored by slot. m_order maps a chunk ID to its slot, so
 * GetChunkByID goes through m_order and GetChunk indexes the slot directly. Both SetChunks
 * overloads rebuild the array from unordered input, one from an explicit order and one from each
 * chunk's own ID.
 */
using AK.Wwise;
using UnityEngine;

namespace Fracturing
{
    public class DAsset : MonoBehaviour
    {
        public AK.Wwise.Event ImpactEvent => m_impactEvent;
        public float ChunkHealth => m_chunkHealth;
        public float Mass => m_mass;
        [SerializeField]
        private NvBlastAssetDesc m_solverAssetDesc;
        [SerializeField]
        private DChunk[] m_chunks;
        /// <summary>
        /// Indexed by chunk ID, and each value is a slot in m_chunks.
        /// </summary>
        [SerializeField]
        private uint[] m_order;
        [SerializeField]
        private AK.Wwise.Event m_impactEvent;
        [SerializeField, Min(0.01f)]
        private float m_mass = 1f;
        [Min(0f), SerializeField]
        private float m_chunkHealth = 1f;
        [SerializeField]
        private DRigidBody m_rigidBodyPrefab;
        public DRigidBody RigidBodyPrefab
        {
            get => m_rigidBodyPrefab;
            set => m_rigidBodyPrefab = value;
        }

        /// <summary>
        /// Stores the order and places chunks in slots. With order [2,0,1] and chunks [A,B,C],
        /// m_chunks becomes [B,C,A], and GetChunkByID(0) reads slot 2 and returns A.
        /// </summary>
        public void SetChunks(uint[] order, DChunk[] chunks)
        {
            m_order = order;
            m_chunks = ReorderChunks(order, chunks);
        }

        /// <summary>
        /// Places each chunk at the slot equal to its ID and leaves m_order unchanged, so
        /// GetChunkByID stays correct only if m_order maps IDs to those same slots.
        /// </summary>
        public void SetChunks(DChunk[] chunks)
        {
            m_chunks = ReorderChunks(chunks);
        }

        public void SetSolverAssetDesc(NvBlastAssetDesc solverAssetDesc)
        {
            m_solverAssetDesc = solverAssetDesc;
        }

        public DChunk GetChunkByID(uint id)
        {
            uint index = m_order[id];
            return GetChunk(index);
        }

        public DChunk InstantiateChunk(uint index)
        {
            return Instantiate(m_chunks[index]);
        }

        /// <summary>
        /// Returns the stored array itself, so writes to it change this asset's chunks.
        /// </summary>
        public DChunk[] GetChunks()
        {
            return m_chunks;
        }

        public DChunk GetChunk(uint index)
        {
            return m_chunks[index];
        }

       

        public NvBlastAssetDesc GetSolverAssetDesc()
        {
            return m_solverAssetDesc;
        }

        /// <summary>
        /// The order must be a permutation of 0..n-1. An index out of range throws, and a repeated
        /// index overwrites a slot and leaves another null. The chunks array must be at least as
        /// long as the order array.
        /// </summary>
        private static DChunk[] ReorderChunks(uint[] order, DChunk[] chunks)
        {
            int count = order.Length;
            DChunk[] reordered = new DChunk[count];
            for (int i = 0; i < count; i++)
            {
                uint index = order[i];
                reordered[index] = chunks[i];
            }
            return reordered;
        }

        /// <summary>
        /// Each chunk's ID must be unique and lower than the chunk count, or the write throws or
        /// leaves gaps.
        /// </summary>
        private static DChunk[] ReorderChunks(DChunk[] chunks)
        {
            int count = chunks.Length;
            DChunk[] reordered = new DChunk[count];
            for (int i = 0; i < count; i++)
            {
                DChunk chunk = chunks[i];
                uint id = chunk.GetData().GetID();
                reordered[id] = chunk;
            }
            return reordered;
        }
    }
}
