/*
 * Fills the armor, HP and encumbrance widgets of an equipment tooltip. The current item's values
 * come from a combat stats component built from its base stats, level and rarity. When a compared
 * item is set, the same stat of that item is paired with each one. A current item whose config is
 * the pistol type returns before any value is built, so its widgets stay hidden. Visibility is
 * decided at the end: a row shows unless both the current and the compared value are approximately
 * zero.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using System.Threading;
using UnityEngine;

using PistolWeaponConfig = Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeaponConfig;

using MathF = UnityEngine.Mathf;

namespace Oblelin.Game.UI
{
    public class EquipmentGearInfoView : ViewUI<EquipmentTooltipUIData>
    {
        #region Editor
        [SerializeField] private StatItemUIWidget m_statArmor;
        [SerializeField] private StatItemUIWidget m_statHP;
        [SerializeField] private StatItemUIWidget m_statEncumbrance;
        #endregion

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // The cast result is dereferenced without a check, so the current item's config is
            // expected to be an equipment item config.
            var equipmentItemConfig = Data.CurrentEquipmentItem.Config as EquipmentItemConfig;

            // Armor, HP and encumbrance start hidden so that the early return for weapons of the
            // pistol config type leaves them hidden.
            m_statArmor.gameObject.SetActive(false);
            m_statHP.gameObject.SetActive(false);
            m_statEncumbrance.gameObject.SetActive(false);
            if (equipmentItemConfig.EquipmentConfig is PistolWeaponConfig)
            {
                return;
            }
            
            var level = Data.CurrentEquipmentItem.Level;
            var rarity = Data.CurrentEquipmentItem.Rarity;

            var dataObject = new CombatStatsComponent(equipmentItemConfig.EquipmentConfig.BaseStats, level, rarity);
            var data = dataObject.Data;

            // A missing key leaves the out value at its default. The activation here is
            // overwritten by the zero checks at the end of the method.
            if (data.TryGetValue(StatKey.BaseArmorBonus, out var armorValue))
            {
                m_statArmor.gameObject.SetActive(true);
            }
            if (data.TryGetValue(StatKey.HPBonus, out var hpValue))
            {
                m_statHP.gameObject.SetActive(true);
            }
            // The result is ignored. A missing key leaves the penalty at its default, and the
            // penalty is shown as a percent.
            data.TryGetValue(StatKey.EncumbrancePenalty, out var encumbrance_penalty);

            IStatValue armor = new FloatStatValue(armorValue, valueType: StatValueType.Normal);
            IStatValue hp = new FloatStatValue(hpValue, valueType: StatValueType.Normal);
            IStatValue encumbrance = new FloatStatValue(encumbrance_penalty, valueType: StatValueType.Percent);

            // Compared values stay empty when there is no compared item or the compared item lacks
            // that stat.
            IStatValue comparedArmor = new EmptyStatValue();
            IStatValue comparedHp = new EmptyStatValue();
            IStatValue comparedEncumbrance = new EmptyStatValue();

            if (Data.ComparedEquipmentItem != ItemQuantity.Empty)
            {
                // The level and rarity locals are reused for the compared item. The current item's
                // values were already captured in the stat values above.
                level = Data.ComparedEquipmentItem.Level;
                rarity = Data.ComparedEquipmentItem.Rarity;

                // Unlike the current item, a compared item is not checked for the pistol config
                // type before its stats are built.
                var comparedDataObject = new CombatStatsComponent((Data.ComparedEquipmentItem.Config as EquipmentItemConfig)!.EquipmentConfig.BaseStats, level, rarity);
                var comparedData = comparedDataObject.Data;

                if (comparedData.TryGetValue(StatKey.BaseArmorBonus, out var comparedArmorValue))
                {
                    comparedArmor = new FloatStatValue(comparedArmorValue, valueType: StatValueType.Normal);
                }
                if (comparedData.TryGetValue(StatKey.HPBonus, out var comparedHpValue))
                {
                    comparedHp = new FloatStatValue(comparedHpValue, valueType: StatValueType.Normal);
                }
                if (comparedData.TryGetValue(StatKey.EncumbrancePenalty, out var comparedEncumbrance_penalty))
                {
                    comparedEncumbrance = new FloatStatValue(comparedEncumbrance_penalty, valueType: StatValueType.Percent);
                }
            }

            // The comparing flag comes from the tooltip data, not from whether a compared item is
            // set.
            m_statArmor.Setup(new StatItemUIData(armor, comparedArmor, Data.IsComparing));
            m_statHP.Setup(new StatItemUIData(hp, comparedHp, Data.IsComparing));
            m_statEncumbrance.Setup(new StatItemUIData(encumbrance, comparedEncumbrance, Data.IsComparing));

            // Example: current armor 0 with compared armor 5 keeps the armor row visible. A row is
            // hidden only when both sides read approximately zero.
            bool isArmorZero = MathF.Approximately(armor.GetComparingValue(), 0f) && MathF.Approximately(comparedArmor.GetComparingValue(), 0f);
            bool isHpZero    = MathF.Approximately(hp.GetComparingValue(), 0f)    && MathF.Approximately(comparedHp.GetComparingValue(), 0f);
            bool isEncumbranceZero = MathF.Approximately(encumbrance.GetComparingValue(), 0f) && MathF.Approximately(comparedEncumbrance.GetComparingValue(), 0f);
            
            m_statArmor.gameObject.SetActive(!isArmorZero);
            m_statHP.gameObject.SetActive(!isHpZero);
            m_statEncumbrance.gameObject.SetActive(!isEncumbranceZero);
        }
    }
}
