/*
 * A database asset, creatable from the editor's asset menu, that holds a serialized list of loot
 * drops and exposes it through a getter.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Sirenix.Serialization;
using UnityEngine;

[CreateAssetMenu(fileName = "LootTableConfig", menuName = "Oblelin/Config/Loot/LootTableConfig")]
public class LootTableConfig : DatabaseObject
{
    public List<LootDrop> LootDrops => m_lootDrops;

    [SerializeField] private List<LootDrop> m_lootDrops;
}
