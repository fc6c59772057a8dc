/*
 * Abstract base for configs of damage dealers that wrap another dealer.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Base
{
    public abstract class BaseDamageDealerModifierConfig : BaseDamageDealerConfig
    {
    }
}
