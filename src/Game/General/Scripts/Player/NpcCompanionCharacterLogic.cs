/*
 * Companion variant of PlayerCharacterLogic that empties the UI subscription, post-stats and
 * animator-move hooks, so only the base behaviour runs for NPC companions.
 */
using UnityEngine;

namespace Game.General.Scripts.Player
{
    public class NpcCompanionCharacterLogic : PlayerCharacterLogic
    {
        protected override void AfterSetupStats()
        {
        }

        protected override void SubscribeUiEvents()
        {
        }

        protected override void UnsubscribeUiEvents()
        {
        }

        protected override void AfterOnAnimatorMove()
        {
        }

        protected override void AfterUpdateStats()
        {
        }
    }
}
