/*
 * List item for a defense point that forwards every damage event of its bound damageable to the
 * parent MinimapMultipleDefenseUI, which decides whether to ping.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.UI
{
    public class MinimapMultipleDefenseViewUI : ViewUI<BaseDamageable>
    {
        private MinimapMultipleDefenseUI m_multiDefenseUI;

        private void Awake()
        {
            m_multiDefenseUI = GetComponentInParent<MinimapMultipleDefenseUI>();
        }

        protected override void OnDataSet(BaseDamageable data)
        {
            base.OnDataSet(data);
            data.DamageEvent += OnDamaged;
        }

        protected override void OnDataRelease(BaseDamageable data)
        {
            base.OnDataRelease(data);
            // The subscription lasts only while data is bound, so a recycled item stops reporting
            // its previous damageable.
            data.DamageEvent -= OnDamaged;
        }

        private void OnDamaged(float damage, IDamageSource source)
        {
            m_multiDefenseUI.OnDefensePointDamaged();
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
        }
    }
}
