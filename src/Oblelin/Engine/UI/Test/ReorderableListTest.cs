/*
 * Builds a random list of item quantities from the object database and binds it to a
 * ReorderableListView with ItemViewDispatcher rows. It also has a handler that logs reorder moves.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI.Test
{
    public class ReorderableListTest : MonoBehaviour
    {
        [SerializeField]
        private int m_elementCount;
        [SerializeField]
        private int m_fillCount;

        [SerializeField]
        private ItemViewDispatcher m_prefab;

        [SerializeField]
        private ReorderableListView m_target;

        private void Do()
        {
            var db = SingletonScriptableObject<Database.ObjectDatabase>.Instance;
            // Random.Range on integers excludes its maximum, so each index falls in 0 to Count-1.
            // The cached list needs at least one ItemConfig.
            var items = db.GetObjectsCached<ItemConfig>();

            List<ItemQuantity> itemQuantities = new List<ItemQuantity>();
            // Creates m_elementCount entries, each with quantity 10 and level 1. The same config
            // can appear more than once.
            for (int i = 0; i < m_elementCount; i++)
            {
                itemQuantities.Add(new ItemQuantity()
                {
                    Config = items[Random.Range(0, items.Count)],
                    Quantity = 10,
                    Level = 1,
                });
            }

            ListModel<ItemQuantity> list = new ListModel<ItemQuantity>(itemQuantities);

            // Passes m_fillCount along, and the callback fills each row instance from its data.
            m_target.Setup<ItemQuantity, ItemViewDispatcher>(list, m_prefab, m_fillCount, (instance, data, index) =>
            {
                instance.ISetup(data);
                
            });  
        }

        private void OnReorderQueue(int origin, int destination)
        {
            Debug.Log($"Reorder queue: {origin} -> {destination}");
        }
    }
}
