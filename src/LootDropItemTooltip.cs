/*
 * Writes a loot drop's name and description into two text targets whenever Setup is given a
 * LootDrop.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using UnityEngine;

public class LootDropItemToolTip : UIWidget, ISetupable<LootDrop>
{
    [SerializeField]
    Oblelin.Engine.UI.TextTarget m_lootDropName;

    [SerializeField]
    Oblelin.Engine.UI.TextTarget m_lootDropDescription;

    public void Setup(LootDrop data)
    {
        m_lootDropName.Set(data.LootDropName);
        m_lootDropDescription.Set(data.LootDropDescription);
    }
}
