/*
 * Internal serializable choice between PARENT and OFFSET placement.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    enum Placement
    {
        PARENT,
        OFFSET
    }
}
