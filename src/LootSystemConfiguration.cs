/*
 * Asset listing loot effect prefabs; landed loot picks one by its item tier minus one.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Loot System Configuration")]
public class LootSystemConfiguration : SingletonScriptableObject<LootSystemConfiguration>
{
    public List<GameObject> LootEffects => m_lootEffects;
    [SerializeField] private List<GameObject> m_lootEffects = new();
}
