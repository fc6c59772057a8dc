/*
 * A singleton ScriptableObject asset, created from the Oblelin/Shop asset menu, that maps each
 * item type to an integer modifier and exposes the map read-only.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    [CreateAssetMenu(menuName = "Oblelin/Shop/ItemCategoryModifiers")]
    public class ItemCategoryModifierConfig : SingletonScriptableObject<ItemCategoryModifierConfig>
    {
        [SerializeField]
        private Dictionary<ItemType, int> m_modifiers;

        public IReadOnlyDictionary<ItemType, int> Modifiers => m_modifiers;
    }
}
