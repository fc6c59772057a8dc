/*
 * ObjectNullable wrapper for a GrenadeBulletModel that adds a serialized Population count, kept
 * non-negative in the Inspector and exposed read-only.
 */
using System;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    [Serializable]
    public class GrenadeBulletModelNullable : ObjectNullable<GrenadeBulletModel>
    {
        [Min(0), SerializeField]
        private int m_population;

        public int Population => m_population;
    }
}
