using General.DataStructures;

namespace Oblelin.Game.AI
{

    /// <summary>
    /// The hitbox receiver when it is on the player layer
    /// </summary>
    public class PlayerDamageReceiver : DamageReceiver
    {
        /// <summary>
        /// Attaches collider to receiver map
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with the removal in OnDisable, so the collider maps to this receiver only
            // while it is enabled.
            Map<UnityEngine.Collider, PlayerDamageReceiver>.Add(Collider, this);
        }

        /// <summary>
        /// Removes from the map when disabled
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            // Runs after the base disable, mirroring the add order in OnEnable.
            Map<UnityEngine.Collider, PlayerDamageReceiver>.Remove(Collider);
        }
    }
}
