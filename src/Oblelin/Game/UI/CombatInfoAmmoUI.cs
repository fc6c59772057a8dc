/*
 * Shows a weapon's remaining ammunition as text and as a fill ratio, and listens for capacity
 * changes while a capacity is set. The first refresh after the data is set is instant, and later
 * ones animate.
 */
using Oblelin.Engine.UI;
using Engine.OperationGraph.Operations.Interfaces;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CombatInfoAmmoUI : DataWidget<ICapacity>
    {
        private enum DisplayType
        {
            Capacity,
            CapacityOverMax,
        }

        [SerializeField] private DisplayType m_displayType;
        [SerializeField] private TextMeshProUGUI m_ammoAmount;
        [SerializeField] private FloatBehaviour.DispatchList m_ammoFiller;

        protected override void OnDataRelease(ICapacity data)
        {
            data.CapacityChanged -= OnAmmoChanged;
        }

        protected override void OnDataSet(ICapacity data)
        {
            data.CapacityChanged += OnAmmoChanged;
            RefreshAmmoAmount(true);
        }

        private void OnAmmoChanged(ICapacity ammoHolder)
        {
            RefreshAmmoAmount(false);
        }

        private void RefreshAmmoAmount(bool instant)
        {
            // Fill ratio of current to maximum capacity; 6 of 12 rounds gives 0.5.
            var ratio = (float)Data.Capacity / Data.MaxCapacity;

            UpdateAmmoText(Data.Capacity, Data.MaxCapacity);
            m_ammoFiller.Dispatch(ratio, instant, default);
        }

        private void UpdateAmmoText(int capacity, int maxCapacity)
        {
            // Capacity shows just the count, such as "6", and CapacityOverMax shows "6/12".
            m_ammoAmount.text = m_displayType switch
            {
                DisplayType.Capacity => capacity.ToString(),
                DisplayType.CapacityOverMax => $"{capacity}/{maxCapacity}",
            };
        }
    }
}
