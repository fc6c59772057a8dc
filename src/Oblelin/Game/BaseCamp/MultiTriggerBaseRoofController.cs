/*
 * Drives the roof for a building covered by several trigger volumes, treating them as one space. A
 * counter tracks how many Player-tagged entries are still open, and each exit starts a short
 * delayed check. The player counts as gone only if the counter is still zero after that delay, so
 * moving between overlapping triggers doesn't bring the roof back in between.
 */
using System.Collections;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class MultiTriggerBaseRoofController : BaseRoofController
    {
        [SerializeField] private TriggerCallback[] m_triggers;
        private int m_enterCounter;
        private Coroutine m_exitCoroutine;

        private const float EXIT_DELAY = 0.3f;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            foreach (TriggerCallback trigger in m_triggers)
            {
                trigger.OnEnter += OnEnterTrigger;
                trigger.OnExit += OnExitTrigger;
            }
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            
            foreach (TriggerCallback trigger in m_triggers)
            {
                trigger.OnEnter -= OnEnterTrigger;
                trigger.OnExit -= OnExitTrigger;
            }
        }

        private void OnEnterTrigger(Collider collider)
        {
            if (!collider.CompareTag("Player"))
            {
                return;
            }

            m_enterCounter++;
            
            // A new entry cancels any pending exit check, and the full enter sequence runs again
            // even if the player was already inside.
            if (m_exitCoroutine is not null)
            {
                StopCoroutine(m_exitCoroutine);
            }
            
            PlayerEntered();
        }

        private void OnExitTrigger(Collider collider)
        {
            if (!collider.CompareTag("Player"))
            {
                return;
            }

            m_enterCounter--;
            
            // Only the latest exit's check stays pending. For example, stepping from trigger A
            // into B gives enter B (count 2) and exit A (count 1), and the check after 0.3 s finds
            // 1 and does nothing.
            if (m_exitCoroutine is not null)
            {
                StopCoroutine(m_exitCoroutine);
            }
            
            m_exitCoroutine = StartCoroutine(ExitDelay());
        }

        private void PlayerEntered()
        {
            IsPlayerInside = true;
            ToggleRoof(IsPlayerInside);
            MonoSingleton<RooflessCameraManager>.Instance.OnPlayerEnter();
            
            InvokeOnPlayerEnter();
        }

        private void PlayerExited()
        {
            IsPlayerInside = false;
            ToggleRoof(IsPlayerInside);
            MonoSingleton<RooflessCameraManager>.Instance.OnPlayerExit();
            
            InvokeOnPlayerExit();
        }
        
        private IEnumerator ExitDelay()
        {
            yield return new WaitForSeconds(EXIT_DELAY);
            
            if (m_enterCounter > 0)
            {
                yield break;
            }
            
            PlayerExited();
        }
    }
}
