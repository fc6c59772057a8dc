/*
 * A damage dealer that runs a list of child dealers against the same target. Each DealTo runs
 * Check once, then gives every child a copy of this dealer's handler and lets it deal. The
 * children's results are discarded and the Check result is returned. ResetData and Release cascade
 * to all children, so SetChildren must be called before any of these.
 */
using System.Collections.Generic;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.Damages.Base;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Base
{
    public class DamageDealerSequence : BaseDamageDealer<DamageDealerSequenceConfig>
    {
        private BaseDamageDealer[] m_children;

        public void SetChildren(BaseDamageDealer[] children) => m_children = children;

        public override BaseDamageDealer.Result DealTo(UnityEngine.Collider to, IDamageSource source, UnityEngine.Vector3 hitPoint)
        {
            // Children deal even when Check fails; the failed result is still what is returned.
            BaseDamageDealer.Result result = Check(to, source);

            for (int i = 0; i < m_children.Length; i++)
            {
                BaseDamageDealer executor = m_children[i];
                // Each child is assigned its own DamageHandler.Copy() rather than the sequence's
                // handler instance.
                executor.DamageHandler = DamageHandler.Copy();
                executor.DealTo(to, source, hitPoint);
            }
            
            return result;
        }

        public override BaseDamageDealer.Result DealTo(BaseDamageable to, IDamageSource source, UnityEngine.Vector3 hitPoint, IReadOnlyList<BaseDamageAffect> affects)
        {
            BaseDamageDealer.Result result = Check(to, source);

            for (int i = 0; i < m_children.Length; i++)
            {
                BaseDamageDealer executor = m_children[i];
                executor.DamageHandler = DamageHandler.Copy();
                executor.DealTo(to, source, hitPoint, affects);
            }
            
            return result;
        }

        public override void ResetData()
        {
            base.ResetData();
            for (int i = 0; i < m_children.Length; i++)
            {
                m_children[i].ResetData();
            }
        }

        public override void Release()
        {
            base.Release();
            for (int i = 0; i < m_children.Length; i++)
            {
                m_children[i].Release();
            }
        }
    }
}
