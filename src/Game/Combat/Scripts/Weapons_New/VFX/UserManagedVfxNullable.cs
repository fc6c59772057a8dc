/*
 * Serializable ObjectNullable wrapper for a UserManagedVfx that adds a non-negative population
 * count.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    [Serializable]
    public class UserManagedVfxNullable : ObjectNullable<UserManagedVfx>
    {
        [Min(0), SerializeField] private int m_population;
        
        public int Population => m_population;
    }
}
