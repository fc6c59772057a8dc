using System.Collections.Generic;

namespace Game.Combat.Scripts.Weapons_New.Damages.Ailments
{
    /// <summary>
    /// The live list of effects of one kind attached to a damageable. Collection is the list
    /// itself, so readers see every Add and Remove at once.
    /// </summary>
    public class RefreshableCollection<T>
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
    }
}
