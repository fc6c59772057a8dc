using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New;

namespace Game.Combat.Scripts.Weapons_New.Damages.Ailments
{
    /// <summary>
    /// The live list of effects of one kind attached to a damageable. Collection is the list
    /// itself, so readers see every Add and Remove at once; TryGet finds the effect a config and
    /// owner already hold, so a repeated hit can refresh it.
    /// </summary>
    public class RefreshableCollection<T> where T : IRefreshable
    {
        private readonly List<T> m_collection = new List<T>();

        public IReadOnlyList<T> Collection => m_collection;

        public void Add(T item)
        {
            m_collection.Add(item);
        }

        public bool Remove(T item)
        {
            return m_collection.Remove(item);
        }

        public bool TryGet(int configInstanceId, int ownerHash, out T item)
        {
            foreach (T candidate in m_collection)
            {
                if (candidate.ConfigInstanceId == configInstanceId && candidate.OwnerHash == ownerHash)
                {
                    item = candidate;
                    return true;
                }
            }

            item = default;
            return false;
        }
    }
}
