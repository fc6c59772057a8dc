/*
 * Defers the release of a BaseVfx until its checks finish. The overridden Release only resets the
 * checks and sets m_isCheckRunning; Update then ticks the checks every frame and calls the base
 * Release on the first frame that any check fails.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    /// <summary>
    /// <inheritdoc/>
    ///
    /// Не предоставляет механизма переиспользования,
    /// проверки проверяются только после вхова <see cref="BaseVfx.Release"/>.
    ///
    /// Требует вызова <see cref="BaseVfx.Play"/> и <see cref="BaseVfx.Release"/> вручную.
    /// </summary>
    public class UserManagedVfx : BaseVfx
    {
        [SerializeReference] private List<BaseCheck> m_checks;

        private bool m_isCheckRunning;

        private void Update()
        {
            bool Check()
            {
                int count = m_checks.Count;
                
                for (int i = 0; i < count; i++)
                    if (!m_checks[i].Tick())
                        return false;

                // An empty check list counts as finished, so the effect is released on the next
                // Update.
                return count > 0;
            }

            if (!m_isCheckRunning)
                return;

            if (Check())
                return;

            m_isCheckRunning = false;
            base.Release();
        }

        public override void Release()
        {
            for (int i = m_checks.Count, j = 0; j < i; j++)
                m_checks[j].Reset();

            m_isCheckRunning = true;
        }
    }
}
