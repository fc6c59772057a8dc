/*
 * Asset holding an inspector-edited list of item chances; ItemChance hands out the list itself, so
 * callers can change it.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Loot
{
    [CreateAssetMenu( fileName = "SharedLootConfig", menuName = "Oblelin/Config/Loot/SharedLootConfig" )]
    public class SharedLootConfig : ScriptableObject
    {
        [SerializeField] private List<ItemChance> m_itemChance;
        public List<ItemChance> ItemChance => m_itemChance;
    }
}
