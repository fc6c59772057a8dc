using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    
    /// <summary>
    /// Проверка возвращающая true пока предоставленное время ( <see cref="BaseCheck.Tick"/> ) не выйдет.
    /// </summary>
    [Serializable]
    public class TimeCheck : BaseCheck
    {
        [SerializeField, Min(0f)] private float m_time;

        private float m_lifeTime;

        public override void Reset()
        {
            m_lifeTime = 0f;
        }

        public override bool Tick()
        {
            m_lifeTime += UnityEngine.Time.deltaTime;
            // Returns false once the accumulated time reaches m_time; with m_time 0 the first tick
            // already fails.
            return m_lifeTime < m_time;
        }
    }
}
