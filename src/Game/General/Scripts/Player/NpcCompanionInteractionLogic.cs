/*
 * Abstract companion interaction logic that exposes a settable IsInteracting flag.
 */
using Game.General.Scripts.Player.Base;

namespace Game.General.Scripts.Player
{
    public abstract class NpcCompanionInteractionLogic : BaseInteractionLogic
    {
        public override bool IsInteracting { get; protected set; }
    }
}
