/*
 * Damage asset that hands its inner damages to a DamageOverTimeDealer component on the receiver's
 * object, which then deals them in timed ticks. A repeat hit from the same owner with the same
 * inner damages refreshes the existing dealer rather than adding another. Any other hit adds a new
 * dealer, so effects from different owners run side by side.
 */
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [CreateAssetMenu(fileName = nameof(DamageOverTime), menuName = "Damage/" + nameof(DamageOverTime))]
    public class DamageOverTime : Damage
    {
        [SerializeField] private Damage[] m_damages;
        [SerializeField, Min(0f)] private float m_duration;
        /// <summary>
        /// The inspector keeps at least one tick here, and the dealer divides the duration by this
        /// count to get the tick spacing.
        /// </summary>
        [SerializeField, Min(1f)] private int m_count = 1;


        private static IReadOnlyList<DamageOverTimeDealer> GetDealers(DamageReceiver receiver)
        {
            return receiver.GetComponents<DamageOverTimeDealer>();
        }

        private static IReadOnlyList<DamageOverTimeDealer> FindOwnedDealers(BaseCharacterLogic owner, IReadOnlyList<DamageOverTimeDealer> damageDealers)
        {
            List<DamageOverTimeDealer> ownedDealers = new List<DamageOverTimeDealer>();

            foreach (DamageOverTimeDealer dealer in damageDealers)
            {
                // Owners are compared by reference, so hits with no owner all match each other.
                if (dealer.Owner == owner)
                {
                    ownedDealers.Add(dealer);
                }
            }

            return ownedDealers;
        }

        private static void UpdateDealers(float duration, int count, Damage[] damages, DamageStats stats, IReadOnlyList<DamageOverTimeDealer> damageDealers)
        {
            foreach (var dealer in damageDealers)
            {
                dealer.Duration = duration;
                dealer.Count = count;
                dealer.Damages = damages;
                dealer.DamageStats = stats;
            }
        }

        private void AddDealer(DamageReceiver receiver, DamageStats stats, BaseCharacterLogic owner)
        {
            DamageOverTimeDealer dealer = receiver.gameObject.AddComponent<DamageOverTimeDealer>();
            dealer.Duration = m_duration;
            dealer.Count = m_count;
            dealer.Receiver = receiver;
            dealer.Damages = m_damages;
            dealer.DamageStats = stats;
            dealer.Owner = owner;
        }

        public override void Apply(DamageReceiver receiver, IDamageable damageable, DamageStats stats, BaseCharacterLogic owner)
        {
            // A repeat hit from the same owner and effect updates the existing dealer instead of
            // stacking a second one.
            var dealers = GetDealers(receiver);

            var ownedDealers = new List<DamageOverTimeDealer>();
            foreach (var dealer in FindOwnedDealers(owner, dealers))
            {
                // This is array reference equality: dealers from the same asset share its array,
                // while another asset with identical contents still counts as different.
                if (dealer.Damages == m_damages)
                {
                    ownedDealers.Add(dealer);
                }
            }
            if (ownedDealers.Count > 0)
            {
                // A running dealer re-reads Count at each loop step but computed its spacing at
                // start, so a refresh changes how many ticks remain, not their interval.
                UpdateDealers(m_duration, m_count, m_damages, stats, ownedDealers);
                return;
            }

            AddDealer(receiver, stats, owner);
        }

    }
}
