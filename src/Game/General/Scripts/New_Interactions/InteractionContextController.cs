/*
 * Hands a context provider to contextual interaction components on objects that touch any of
 * several triggers, and takes it back with a short delay after they leave. A per-object counter
 * tracks overlaps across all triggers, so leaving one trigger while still inside another keeps the
 * context. At zero, a 0.3 s coroutine resets the context, and re-entering before then cancels the
 * reset. Trigger subscriptions follow the component's enable state.
 */
namespace Game.General.Scripts.New_Interactions
{
    using System.Collections;
    using System.Collections.Generic;
    using Oblelin.Engine;
    using Sirenix.OdinInspector;
    using UnityEngine;

    public class InteractionContextController : SerializedMonoBehaviour
    {
        [SerializeField] private TriggerCallback[] m_triggers;
        [SerializeField] private LayerMask m_triggerLayer;
        [SerializeField] private IInteractionContextProvider m_contextProvider;

        private const float EXIT_DELAY = 0.3f;

        /// <summary>
        /// Keyed by the entering GameObject, so each object has at most one pending reset.
        /// </summary>
        private readonly Dictionary<GameObject, Coroutine> m_exitCoroutines = new();
        private readonly Dictionary<GameObject, int> m_insideCounters = new();

        private bool IsValidLayer(GameObject obj)
        {
            return m_triggerLayer.HasFlag(obj.layer);
        }

        private void OnEnable()
        {
            foreach (TriggerCallback trigger in m_triggers)
            {
                trigger.OnEnter += OnEnterTrigger;
                trigger.OnExit += OnExitTrigger;
            }
        }

        private void OnDisable()
        {
            foreach (TriggerCallback trigger in m_triggers)
            {
                trigger.OnEnter -= OnEnterTrigger;
                trigger.OnExit -= OnExitTrigger;
            }
        }

        private void OnEnterTrigger(Collider other)
        {
            GameObject obj = other.gameObject;

            if (!IsValidLayer(obj)) return;

            IContextualInteraction[] interactables = obj.GetComponentsInChildren<IContextualInteraction>();

            // Objects without such components are neither counted nor given context, so their
            // exits find no counter and do nothing.
            if (interactables.Length == 0) return;

            StopExitCoroutine(obj);
            IncreaseCounter(obj);

            foreach (IContextualInteraction interactable in interactables)
            {
                // The provider is reassigned on every entry, including entry into a second trigger
                // while the object is already inside.
                interactable.SetContext(m_contextProvider);
            }
        }

        private void OnExitTrigger(Collider other)
        {
            GameObject obj = other.gameObject;
            
            if (!IsValidLayer(obj)) return;
            
            DecreaseCounter(obj);
        }

        private void StopExitCoroutine(GameObject obj)
        {
            if (m_exitCoroutines.ContainsKey(obj))
            {
                StopCoroutine(m_exitCoroutines[obj]);
                m_exitCoroutines.Remove(obj);
            }
        }

        private void StartExitCoroutine(GameObject obj)
        {
            if (m_exitCoroutines.ContainsKey(obj))
            {
                StopCoroutine(m_exitCoroutines[obj]);
                m_exitCoroutines[obj] = StartCoroutine(ExitDelay(obj));
            }
            else
            {
                m_exitCoroutines.Add(obj, StartCoroutine(ExitDelay(obj)));
            }
        }

        private IEnumerator ExitDelay(GameObject obj)
        {
            yield return new WaitForSeconds(EXIT_DELAY);

            // Components are looked up again when the delay ends, so the reset reaches whatever is
            // under the object at that moment.
            foreach (IContextualInteraction interactable in obj.GetComponentsInChildren<IContextualInteraction>())
            {
                interactable.ResetContext();
            }

            m_exitCoroutines.Remove(obj);
        }

        private void IncreaseCounter(GameObject obj)
        {
            if (m_insideCounters.ContainsKey(obj))
            {
                m_insideCounters[obj]++;
            }
            else
            {
                m_insideCounters.Add(obj, 1);
            }
        }

        private void DecreaseCounter(GameObject obj)
        {
            if (!m_insideCounters.ContainsKey(obj)) return;

            // Example with two overlapping triggers: entering A gives 1, entering B gives 2,
            // exiting A gives 1, and exiting B gives 0, which starts the delayed reset and drops
            // the entry.
            m_insideCounters[obj]--;

            if (m_insideCounters[obj] == 0)
            {
                StartExitCoroutine(obj);
                m_insideCounters.Remove(obj);
            }
        }
    }
}
