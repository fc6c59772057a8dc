/*
 * DOT source that scales its duration and tick count by Multiplier after the base sets up or
 * refreshes its ticker; for example, Count 5 with Multiplier 1.5 gives FloorToInt(7.5) = 7 ticks.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Executors
{
    public class BurnThemAllDamageSource : DOTDamageSource
    {
        public float Multiplier { get; set; }

        private void RefreshData()
        {
            Duration *= Multiplier;
            Count = Mathf.FloorToInt(Count * Multiplier);
        }
        
        protected override void InitTickerParams()
        {
            base.InitTickerParams();
            RefreshData();
        }

        public override void Refresh()
        {
            base.Refresh();
            RefreshData();
        }
    }
}
