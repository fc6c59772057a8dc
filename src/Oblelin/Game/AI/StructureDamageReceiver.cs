using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Damage receiver when on the structures layer.
    /// </summary>
    public class StructureDamageReceiver : DamageReceiver
    {
        /// <summary>
        /// Adds to our mapping
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with the removal in OnDisable, so the collider maps to this receiver only
            // while it is enabled.
            Map<Collider, StructureDamageReceiver>.Add(Collider, this);
        }

        /// <summary>
        /// Removes from our mapping
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            // Runs after the base disable, mirroring the add order in OnEnable.
            Map<Collider, StructureDamageReceiver>.Remove(Collider);
        }
    }
}
