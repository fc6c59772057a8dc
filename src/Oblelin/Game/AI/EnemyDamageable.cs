/*
 * Adds nothing to BaseDamageable; enemies only get a type of their own.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class EnemyDamageable : BaseDamageable
    {
    }
}
