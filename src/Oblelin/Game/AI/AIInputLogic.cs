/*
 * Input source that never moves and starts with interaction off.
 */
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class AIInputLogic : BaseInputLogic
    {
        public override Vector2 MoveVector2 => Vector2.zero;
        public override bool Interact { get; set; } = false;
    }
}
