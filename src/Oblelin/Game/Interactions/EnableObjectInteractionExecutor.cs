/*
 * Activates a configured GameObject on interaction, raising OnFinished first and reporting an
 * empty object name. Unlike the disable executor, it stores nothing in zone data.
 */
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    public class EnableObjectInteractionExecutor : BaseInteractionExecutor
    {
        [SerializeField] private GameObject m_gameObject;
        
        public override string ObjectName => "";

        public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
        {
            InvokeOnFinished();
            m_gameObject.SetActive(true);
        }
    }
}
