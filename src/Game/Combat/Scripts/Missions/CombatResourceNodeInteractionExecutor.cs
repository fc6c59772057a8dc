/*
 * Ends a resource-node interaction as soon as it starts: it ignores the character, reports the
 * interaction finished, and then destroys its own game object.
 */
using Oblelin.Engine;
using Oblelin.Game.Interactions;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Missions
{
    public class CombatResourceNodeInteractionExecutor : BaseInteractionExecutor
    {
        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            InvokeOnFinished();
            Destroy(gameObject);
        }
    }
}
