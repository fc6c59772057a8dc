/*
 * Abstract input source exposing a 2D move vector and a settable interact flag.
 */
namespace Game.General.Scripts.Player.Base
{
    using UnityEngine;

    public abstract class BaseInputLogic : MonoBehaviour
    {
        public abstract Vector2 MoveVector2 { get; }
        public abstract bool Interact { get; set; }
    }
}
