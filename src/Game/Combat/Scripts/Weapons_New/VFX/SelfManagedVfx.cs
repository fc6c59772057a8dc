using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    
    /// <summary>
    /// <inheritdoc/>
    ///
    /// Предоставляет механизм переиспользования, то есть будучи однажды созданным, он возпроизводит
    /// свой жизненный цикл до тех пор,
    /// пока все проверки ( <see cref="BaseCheck.Tick"/>) не будут возвращать false.
    /// 
    /// Не требует вызовов <see cref="BaseVfx.Play"/> и <see cref="BaseVfx.Release"/> вручную.
    /// </summary>
    [ExecuteInEditMode]
    public class SelfManagedVfx : BaseVfx
    {
        [SerializeReference] private List<BaseCheck> m_checks;

        private void Update()
        {
            bool Check()
            {
                int count = m_checks.Count;
                
                for (int i = 0; i < count; i++)
                    if (!m_checks[i].Tick())
                        return false;

                // An empty check list counts as failed, so a vfx with no checks is released on the
                // first played frame.
                return count > 0;
            }
            
            if (!IsPlaying)
                return;

            if (Check())
                return;

            Release();
        }

        public override BaseVfx Play()
        {
            base.Play();

            // Checks are reset on every Play, so a reused vfx gets its full time again.
            for (int i = m_checks.Count, j = 0; j < i; j++)
                m_checks[j].Reset();

            return this;
        }
    }
}
