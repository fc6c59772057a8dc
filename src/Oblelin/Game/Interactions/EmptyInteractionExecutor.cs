/*
 * Executor with no effect: interacting finishes at once, and its only setting is the object name
 * it reports.
 */
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    public class EmptyInteractionExecutor : BaseInteractionExecutor
    {
        [SerializeField] private string m_objectName;

        public override string ObjectName => m_objectName;

        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            InvokeOnFinished();
        }
    }
}
