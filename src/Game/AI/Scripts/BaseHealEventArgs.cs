/*
 * Plain data for a heal event: the healed target and the amount.
 */
using Oblelin.Game.AI;

namespace Game.AI.Scripts
{
    public class BaseHealEventArgs
    {
        public BaseDamageable Damageable { get; set; }
        public float Healing { get; set; }
    }
}
