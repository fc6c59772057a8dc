/*
 * Serializable pair of leveling inputs, scale (default 0) and mode (default 1), each kept
 * non-negative in the inspector and passed to ApplyDamage beside a base damage.
 */
using System;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [Serializable]
    public class LevelingData
    {
        #region Fields

        [Min(0)] [SerializeField] private float m_scale;
        [Min(0)] [SerializeField] private float m_mode = 1;

        #endregion

        #region Properties

        public float Scale => m_scale; 
        public float Mode => m_mode; 

        #endregion
    }
}
