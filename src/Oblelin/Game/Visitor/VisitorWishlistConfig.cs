/*
 * Inspector-editable asset listing item quantities for a visitor wish list, exposed to code as a
 * read-only view.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.Visitor
{
    [CreateAssetMenu(fileName = "VisitorWishListConfig", menuName = "Oblelin/Config/VisitorWishListConfig")]
    public class VisitorWishListConfig : DatabaseObject
    {
        [SerializeField]
        private List<ItemQuantity> m_items;
        public IReadOnlyCollection<ItemQuantity> Items => m_items.AsReadOnly();
    }
}
