/*
 * Die receives the GameObject passed as the source of the death.
 */
using UnityEngine;

namespace Game.General.Scripts.Player.Base
{
    public interface IHealthHandler
    {
        void Die(GameObject source);
    }
}
