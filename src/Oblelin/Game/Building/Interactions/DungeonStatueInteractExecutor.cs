/*
 * Handles interaction with a dungeon statue: it switches the statue's light on, reports the
 * interaction finished and deactivates its own object, so it can be used only once.
 */
using Oblelin.Game.Combat.HyperCube;
using Oblelin.Game.Interactions;
using UnityEngine;

namespace Oblelin.Game.Building.Interactions
{
    public class DungeonStatueInteractExecutor : BaseInteractionExecutor
    {
        [SerializeField]
        private StatueLogic m_statue;

        public override void OnInteractStart(global::General.DataStructures.MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> character)
        {
            m_statue.SetLightEnabled(true);
            InvokeOnFinished();
            gameObject.SetActive(false);
        }
    }
}
