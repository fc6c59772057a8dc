/*
 * Abstract mover that applies a 2D input vector and takes a write-only speed multiplier.
 */
namespace Game.General.Scripts.Player.Base
{
    using UnityEngine;

    public abstract class BaseMovementLogic : MonoBehaviour
    {
        public abstract float SpeedMultiplier { set; }

        public abstract void Move(Vector2 input);
    }
}
