using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Player Damageable object
    /// note: does not actually hold anything, at the moment. Kept for not breaking things.
    /// </summary>
    public class PlayerDamageable : BaseDamageable
    {

    }
}
