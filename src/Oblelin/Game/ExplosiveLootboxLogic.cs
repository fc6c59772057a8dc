/*
 * Makes a lootbox explode before its loot appears. The pre-spawn hook shows the warning effect for
 * m_warningDuration seconds, hides it and activates the explosive. The post-spawn hook only waits
 * one frame.
 */
using System.Collections;
using UnityEngine;
using Oblelin.Game.Combat;

namespace Oblelin.Game
{
    public class ExplosiveLootboxLogic : LootboxLogic
    {
        [InspectorName("The duration of warning part, start from being interacted until exploding")]
        [SerializeField]
        private float m_warningDuration = 1.5f;
        [SerializeField]
        private AOEExplosiveLogic m_explosive;
        [SerializeField]
        private GameObject m_warningVFX;

        protected override IEnumerator PreLootSpawnProcess()
        {
            m_warningVFX.SetActive(true);
            yield return new WaitForSeconds(m_warningDuration);
            m_warningVFX.SetActive(false);
            m_explosive.Activate();
        }

        protected override IEnumerator PostLootSpawnProcess()
        {
            yield return null;
        }
    }
}
