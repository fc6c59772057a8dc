/*
 * Lists the item outcomes of a dilemma choice. Each time data is set, the list view is emptied and
 * one item view is added per entry, with the quantity negated for entries flagged as not positive.
 */
using System.Collections.Generic;
using Oblelin.Game.Item;
using Oblelin.Game.UI;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.Serialization;

public class DilemmaItemOutcomeUI : DataWidget<List<(ItemQuantity itemQuantity, bool isPositive)>>
{
    [SerializeField] private ListView m_listView;
    [FormerlySerializedAs("m_itemPrefab")] [SerializeField] private ItemViewDispatcher m_item;
    
    protected override void OnDataRelease(List<(ItemQuantity itemQuantity, bool isPositive)> data) {}
    
    protected override void OnDataSet(List<(ItemQuantity itemQuantity, bool isPositive)> data)
    {
        // Clearing first stops a repeated setup from appending to the rows of the previous data.
        m_listView.Clear();
		for (int i = 0; i < data.Count; i++)
        {
            var item = data[i].Item1;
            
            // Item2 is the isPositive flag; a negative entry has its sign flipped before display,
            // so a quantity of 3 is shown as -3.
            if (!data[i].Item2)
            {
                item.Quantity *= -1;
            }
			
			var itemUI = m_listView.Add(m_item);
            itemUI.Setup(item);
        }
    }
}
