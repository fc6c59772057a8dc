/*
 * Changes the player's money by Money. Zero or positive adds, and negative spends the absolute
 * amount (-250 spends 250). It is always valid, and the result of the add or spend call is not
 * read.
 */
using System;
using UnityEngine;

namespace Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission
{
    [Serializable]
    public struct DilemmaMoneyOutcome : IDilemmaOutcome
    {
        public long Money;

        public DilemmaOutcomeType OutcomeType
        {
            get => DilemmaOutcomeType.Money;
            set { }
        }
        
        public void OnOutcomeReached()
        {
            if (Money >= 0)
            {
                MoneyHelper.TryAddMoney((ulong)Money);
            }
            else
            {
                MoneyHelper.TrySpendMoney((ulong)Mathf.Abs(Money));
            }
        }

        public bool IsOutcomeValid()
        {
            return true;
        }
    }
}
