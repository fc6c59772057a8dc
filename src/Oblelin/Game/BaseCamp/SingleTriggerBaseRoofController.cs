/*
 * Drives the roof for a building with a single trigger volume. A Player-tagged collider entering
 * fades the roof, switches to the roofless camera and dispatches the building-enter event, and
 * leaving undoes all three.
 */
using Oblelin.Engine;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class SingleTriggerBaseRoofController : BaseRoofController
    {
        [SerializeField] private TriggerCallback m_trigger;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            m_trigger.OnEnter += OnEnterTrigger;
            m_trigger.OnExit += OnExitTrigger;
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            
            m_trigger.OnEnter -= OnEnterTrigger;
            m_trigger.OnExit -= OnExitTrigger;
        }
        
        private void OnEnterTrigger(Collider collider)
        {
            if (!collider.CompareTag("Player"))
            {
                return;
            }

            // This is set first, since the base class's game-state handler and OnDisable read it.
            IsPlayerInside = true;
            ToggleRoof(IsPlayerInside);
            MonoSingleton<RooflessCameraManager>.Instance.OnPlayerEnter();
            
            InvokeOnPlayerEnter();
        }

        private void OnExitTrigger(Collider collider)
        {
            if (!collider.CompareTag("Player"))
            {
                return;
            }

            // There is no exit delay or counting, so every exit event ends the visit at once.
            IsPlayerInside = false;
            ToggleRoof(IsPlayerInside);
            MonoSingleton<RooflessCameraManager>.Instance.OnPlayerExit();
            
            InvokeOnPlayerExit();
        }
    }
}
