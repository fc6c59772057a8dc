/*
 * Tooltip for one character attribute and its stat bonuses. Setup sets the attribute as the
 * dispatcher's state and rebuilds the list with one StatItemUIWidget for each bonus entry.
 * CharacterAttributeUIData carries the attribute together with a read-only bonus dictionary.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Engine.Events;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI
{
    public struct CharacterAttributeUIData
    {
        public CharacterAttribute Attribute;
        public readonly IReadOnlyDictionary<StatKey, IStatValue> BonusDict;

        public CharacterAttributeUIData(CharacterAttribute attribute,
            IReadOnlyDictionary<StatKey, IStatValue> bonusDict)
        {
            Attribute = attribute;
            BonusDict = bonusDict;
        }
    }

    public class OverviewAttributeTooltipUI : UIWidget, IUIEnumEventProvider<CharacterAttribute>, ISetupable<CharacterAttributeUIData>
    {
        [FormerlySerializedAs("m_listCombatBonus")] [SerializeField] private ListView m_listBonus;
        [SerializeField] private StatItemUIWidget m_propertyPrefab;

        public void Setup(CharacterAttributeUIData data)
        {
            m_dispatcher.SetState(data.Attribute);
            m_listBonus.Clear();
            foreach (var item in data.BonusDict)
            {
                var weapon = m_listBonus.Add(m_propertyPrefab);
                weapon.Setup(item.Key, new StatItemUIData(item.Value));
                // Each new item moves to position 0, so the list shows the dictionary's
                // enumeration order reversed.
                weapon.SetOrderInList(0);
            }
        }
    }
}
