/*
 * Maps each key to its own RefreshableCollection<T>; the indexer, Add and Remove go to one key's
 * list.
 */
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New;

namespace Game.Combat.Scripts.Weapons_New.Damages.Ailments
{
    /// <summary>
    /// Live lists of effects kept apart by a key, one list for each key given at construction;
    /// TryGet looks through all of them.
    /// </summary>
    public class RefreshableCollection<TKey, T> where T : IRefreshable
    {
        private readonly Dictionary<TKey, RefreshableCollection<T>> m_collections = new Dictionary<TKey, RefreshableCollection<T>>();

        /// <summary>
        /// A duplicate key makes Dictionary.Add throw; an empty argument leaves no lists, so every
        /// keyed call fails.
        /// </summary>
        public RefreshableCollection(params TKey[] keys)
        {
            foreach (TKey key in keys)
            {
                m_collections.Add(key, new RefreshableCollection<T>());
            }
        }

        /// <summary>
        /// A key not given at construction throws KeyNotFoundException here and in Add and Remove,
        /// since lists are never added later.
        /// </summary>
        public IReadOnlyList<T> this[TKey key] => m_collections[key].Collection;

        public void Add(TKey key, T item)
        {
            m_collections[key].Add(item);
        }

        public bool Remove(TKey key, T item)
        {
            return m_collections[key].Remove(item);
        }

        public bool TryGet(int configInstanceId, int ownerHash, out T item)
        {
            // Lists are searched in dictionary order and the first match wins; an item with the
            // same config and owner under a later key is not reached.
            foreach (RefreshableCollection<T> collection in m_collections.Values)
            {
                if (collection.TryGet(configInstanceId, ownerHash, out item))
                {
                    return true;
                }
            }

            item = default;
            return false;
        }
    }
}
