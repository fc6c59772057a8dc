/*
 * Fills the weapon tooltip rows for DPS, damage type, ammo, hit damage, damage over time and fire
 * rate. The values come from a pistol config's primary damage handler, using the current item's
 * level and rarity. The same values are built for the compared item when it is also a pistol
 * config. A current item that is not a pistol config returns before any widget is set up. The
 * damage over time row is the only one whose visibility changes here.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Localization;
using System.Threading;

using UnityEngine;

using DamageDataHandler = Game.Combat.Scripts.Weapons_New.Weapons.DamageDataHandler;
using DamageType = Game.Combat.Scripts.Weapons_New.Damages.Base.DamageType;
using PistolWeaponConfig = Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeaponConfig;
using MathF = UnityEngine.Mathf;

namespace Oblelin.Game.UI
{
    public class EquipmentWeaponDamageInfoView : ViewUI<EquipmentTooltipUIData>
    {
        #region Editor 
        [SerializeField, Header("Primary Info")] private StatItemUIWidget m_statDPS;
        [SerializeField] private StatItemUIWidget m_statDamageType;
        [SerializeField] private StatItemUIWidget m_statAmmo;
        [SerializeField, Header("Breakdown Info")] private StatItemUIWidget m_statDamage;
        [SerializeField] private StatItemUIWidget m_statDotDamage;
        [SerializeField] private StatItemUIWidget m_statFireRate;
        #endregion

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var equipmentItemConfig = Data.CurrentEquipmentItem.Config as EquipmentItemConfig;
            var weaponConfig = equipmentItemConfig!.EquipmentConfig as PistolWeaponConfig;

            // Returns before any Setup call, so every widget keeps whatever it last showed.
            if(weaponConfig == null)
            {
                return;               
            }

            var level = Data.CurrentEquipmentItem.Level;
            var rarity = Data.CurrentEquipmentItem.Rarity;

            DamageDataHandler handler = weaponConfig.PrimaryDamageDataHandler;
            // The same fire rate feeds both the DPS calculation and the fire rate row.
            float fireRate = handler.FireRate;
            (var dpsMin, var dpsMax) = handler.GetDamagePerSecond(level, rarity, fireRate);

            // Only the first damage type is shown and used for the damage range, so the handler is
            // expected to have at least one entry.
            var type = handler.DamageDataTypes[0];
            (var damageMin, var damageMax) = handler.GetDamage(type, level, rarity);

            float dotMin = 0f;
            float dotMax = 0f;

            // A weapon without damage over time keeps a 0 to 0 range.
            if(handler.DotDamageDataTypes.Count > 0)
            {
                (dotMin, dotMax) = handler.GetDotDamage(handler.DotDamageDataTypes[0], level, rarity);
            }

            // DPS is the midpoint of the handler's range, so a range of 10 to 20 shows as 15.
            IStatValue dps     = new FloatStatValue(0.5f * (dpsMin + dpsMax), valueType: StatValueType.Normal);
            IStatValue damage_type = new StringStatValue(type.ToLocalizationKey(), valueType: StatValueType.Localize);
            IStatValue dot     = new RangeStatValue(minValue: dotMin, maxValue: dotMax);
            IStatValue ammo    = new FloatStatValue(weaponConfig.Capacity, valueType: StatValueType.Integer);
            // A weapon with positive heat accumulation shows the localized infinite sign in place
            // of its capacity.
            if(weaponConfig.PrimaryHeatAccumulationRate > 0f)
            {
                ammo = new StringStatValue("UI/ui_general_infinite_sign", valueType: StatValueType.Localize);
            }
            IStatValue damage  = new RangeStatValue(minValue: damageMin, maxValue: damageMax);
            IStatValue rate    = new FloatStatValue(fireRate, valueType: StatValueType.Normal);

            // Compared values stay at these initial values unless a compared pistol config is
            // found.
            IStatValue comparedDps   = new EmptyStatValue();
            IStatValue comparedDT    = new EmptyStatValue();
            IStatValue comparedAmmo  = new EmptyStatValue();
            IStatValue comparedDmg   = new EmptyStatValue();
            // The compared damage over time starts as a 0 to 0 range, not as empty. It is the only
            // compared value read by the zero check below.
            IStatValue comparedDot   = new RangeStatValue(minValue: 0f, maxValue: 0f);
            IStatValue comparedRate  = new EmptyStatValue();

            if(Data.ComparedEquipmentItem != ItemQuantity.Empty)
            {
                var comparedConfig = Data.ComparedEquipmentItem.Config as EquipmentItemConfig;
                var comparedWeaponConfig = comparedConfig!.EquipmentConfig as PistolWeaponConfig;
                // A compared item that is not a pistol config leaves every compared value at its
                // initial value.
                if(comparedWeaponConfig != null)
                {
                    // The locals are reused for the compared item. The current item's values were
                    // already captured in the stat values above.
                    level = Data.ComparedEquipmentItem.Level;
                    rarity = Data.ComparedEquipmentItem.Rarity;

                    handler = comparedWeaponConfig.PrimaryDamageDataHandler;
                    fireRate = handler.FireRate;
                    (dpsMin, dpsMax) = handler.GetDamagePerSecond(level, rarity, fireRate);

                    type = handler.DamageDataTypes[0];
                    (damageMin, damageMax) = handler.GetDamage(type, level, rarity);

                    // Reset so the current weapon's damage over time range does not carry over
                    // when the compared weapon has none.
                    dotMin = 0f;
                    dotMax = 0f;

                    if(handler.DotDamageDataTypes.Count > 0)
                    {
                        (dotMin, dotMax) = handler.GetDotDamage(handler.DotDamageDataTypes[0], level, rarity);
                    }

                    comparedDps    = new FloatStatValue(0.5f * (dpsMin + dpsMax), valueType: StatValueType.Normal);
                    comparedDot    = new RangeStatValue(minValue: dotMin, maxValue: dotMax);
                    comparedDT     = new StringStatValue(type.ToLocalizationKey(), valueType: StatValueType.Localize);
                    comparedAmmo   = new FloatStatValue(comparedWeaponConfig.Capacity, valueType: StatValueType.Integer);
                    if(comparedWeaponConfig.PrimaryHeatAccumulationRate > 0f)
                    {
                        comparedAmmo = new StringStatValue("UI/ui_general_infinite_sign", valueType: StatValueType.Localize);
                    }
                    comparedDmg    = new RangeStatValue(minValue: damageMin, maxValue: damageMax);
                    comparedRate   = new FloatStatValue(fireRate, valueType: StatValueType.Normal);
                }
            }

            // Every row receives the tooltip's comparing flag, whether or not a compared pistol
            // was found.
            m_statDPS.Setup(new StatItemUIData(dps, comparedDps, Data.IsComparing));
            m_statDamageType.Setup(new StatItemUIData(damage_type, comparedDT, Data.IsComparing));
            m_statAmmo.Setup(new StatItemUIData(ammo, comparedAmmo, Data.IsComparing));
            m_statDamage.Setup(new StatItemUIData(damage, comparedDmg, Data.IsComparing));
            m_statDotDamage.Setup(new StatItemUIData(dot, comparedDot, Data.IsComparing));

            // Example: current 0 to 0 with compared 2 to 4 keeps the row visible. The row hides
            // only when both sides read approximately zero.
            bool isCompareDotDmgZero = MathF.Approximately(dot.GetComparingValue(), 0f) && MathF.Approximately(comparedDot.GetComparingValue(), 0f);
            
            m_statDotDamage.gameObject.SetActive(!isCompareDotDmgZero);
            m_statFireRate.Setup(new StatItemUIData(rate, comparedRate, Data.IsComparing));
        }
    }
}
