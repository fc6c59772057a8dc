/*
 * Maps integer bone hashes to Transforms for a skeleton. The mapping is stored as a serialized
 * list of hash/transform pairs, and a dictionary is rebuilt from that list after every
 * deserialization. Lookups go through the dictionary. GetBones also clones bones missing from the
 * cache, parenting each clone under a parent bone that is already cached. Each clone is written to
 * both the list and the dictionary, so the two stay in step and the clone survives the next
 * serialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine
{
    public sealed class BoneCache : MonoBehaviour, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Equality and hashing use only the hash, so the Transform never affects comparisons
        /// between pairs.
        /// </summary>
        [Serializable]
        private struct Pair : IEquatable<Pair>
        {
            [SerializeField] private int m_hash;
            [SerializeField] private Transform m_transform;

            public int Hash
            {
                get => m_hash;
                set => m_hash = value;
            }

            public Transform Transform
            {
                get => m_transform;
                set => m_transform = value;
            }

            public static implicit operator Pair(int hash)
            {
                return new Pair
                {
                    Hash = hash
                };
            }

            public bool Equals(Pair other)
            {
                return m_hash == other.m_hash;
            }

            public override bool Equals(object obj)
            {
                if (obj is Pair pair)
                {
                    return Equals(pair);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return -180549095 + m_hash.GetHashCode();
            }
        }
        [SerializeField] private Transform m_root;
        [SerializeField] private GameObject m_avatarRoot;
        /// <summary>
        /// Persistent form of the cache; the dictionary below is rebuilt from it and is not
        /// serialized itself.
        /// </summary>
        [SerializeField] private List<Pair> m_bonesPairs;

        private readonly Dictionary<int, Transform> m_bones = new();

        public Transform Root => m_root;

        public bool ContainsBone(int hash)
        {
            return m_bones.ContainsKey(hash);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an uncached hash, so call ContainsBone first when the
        /// bone may be missing.
        /// </summary>
        public Transform GetBone(int hash)
        {
            return m_bones[hash];
        }

        /// <summary>
        /// The three arrays are parallel. An entry stays null when neither the bone nor its parent
        /// is cached. Order matters because each clone is cached at once: with hashes [A, B],
        /// parents [R, A] and only R cached, A is cloned under R, then B finds A and is cloned
        /// under it. Listing B first would leave B null.
        /// </summary>
        public Transform[] GetBones(int[] hashes, int[] parents, Transform[] transforms)
        {
            var newBone = new Transform[hashes.Length];
            for (int i = 0; i < hashes.Length; ++i)
            {
                int hash = hashes[i];
                if (!ContainsBone(hash))
                {
                    int pHash = parents[i];
                    if (ContainsBone(pHash))
                    {
                        var pTrans = GetBone(pHash);
                        var trans = transforms[i];
                        // Passing false keeps the source's local values relative to the new
                        // parent; CopyBone then sets them explicitly.
                        var bon = Instantiate(trans.gameObject, pTrans, false).transform;
                        CopyBone(trans, bon);

                        // A bone cloned here is cached and also placed in the returned array.
                        AddBone(bon, hash);
                        newBone[i] = bon;
                    }
                }
                else
                    newBone[i] = GetBone(hash);
            }

            return newBone;
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            UpdateBones();
        }

        private void UpdateBones()
        {
            // Dictionary.Add throws if the list holds the same hash twice.
            m_bones.Clear();
            for (int i = 0; i < m_bonesPairs.Count; ++i)
            {
                var data = m_bonesPairs[i];
                m_bones.Add(data.Hash, data.Transform);
            }
        }

        private void AddBone(Transform bone, int hash)
        {
            m_bonesPairs.Add(new Pair { Hash = hash, Transform = bone });
            m_bones[hash] = bone;
        }

        /// <summary>
        /// Restores the source name, which Instantiate would otherwise suffix with "(Clone)", and
        /// matches the source's child order under the new parent.
        /// </summary>
        private static void CopyBone(Transform from, Transform to)
        {
            to.name = from.name;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.SetSiblingIndex(from.GetSiblingIndex());
        }
    }
}
