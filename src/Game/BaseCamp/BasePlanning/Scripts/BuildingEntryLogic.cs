/*
 * Shows an entry arrow while the player stands inside any of the building's entry triggers, and
 * hides it during base planning. The trigger callbacks add or remove the player's collider in
 * m_insideUnits, and Update reads that list each frame, with the build-mode check taking priority.
 * Awake creates the list before OnEnable subscribes the handlers, so a trigger event can never
 * reach a missing list.
 */
using Oblelin.Engine;
using System.Collections.Generic;
using Oblelin.Game.BaseCamp.BasePlanning;
using UnityEngine;

namespace Game.BaseCamp.BasePlanning.Scripts
{
    public class BuildingEntryLogic : MonoBehaviour
    {
        [SerializeField]
        private TriggerCallback[] m_entryTrigger;
        /// <summary>
        /// Holds only the player's collider. If the player enters two overlapping triggers, the
        /// collider is added twice and each exit removes one copy, so the arrow stays on until the
        /// player has left every trigger.
        /// </summary>
        private List<Collider> m_insideUnits;

        [SerializeField]
        private GameObject m_entryArrow;

        private void Update()
        {
            // Build mode is checked first, so the arrow is hidden even while the player is inside.
            if (IsInBuildMode())
            {
                m_entryArrow.SetActive(false);
                return;
            }
            //Show/hide entry arrow only if its not in build mode
            if (m_insideUnits.Count == 0)
            {
                m_entryArrow.SetActive(false);
                return;
            }
            m_entryArrow.SetActive(true);
        }

        private void OnEnterTrigger(Collider collider)
        {
            if (IsPlayer(collider))
                m_insideUnits.Add(collider);
        }

        private void OnExitTrigger(Collider collider)
        {
            if (IsPlayer(collider))
                m_insideUnits.Remove(collider);
        }

        void Awake()
        {
            m_insideUnits = new List<Collider>();
        }

        void OnEnable()
        {
            for (int i = 0; i < m_entryTrigger.Length; i++)
            {
                m_entryTrigger[i].OnEnter += OnEnterTrigger;
                m_entryTrigger[i].OnExit += OnExitTrigger;
            }
        }

        /// <summary>
        /// Handlers are added in OnEnable and removed here, so they are restored after a re-enable.
        /// </summary>
        void OnDisable()
        {
            for (int i = 0; i < m_entryTrigger.Length; i++)
            {
                m_entryTrigger[i].OnEnter -= OnEnterTrigger;
                m_entryTrigger[i].OnExit -= OnExitTrigger;
            }
        }

        private bool IsPlayer(Collider collider)
        {
            // Compares transforms, so only a collider on the player's own GameObject counts; a
            // collider on a child object does not match.
            return collider.gameObject.transform == Singleton<GameData>.Instance.Player.transform;
        }

        private bool IsInBuildMode()
        {
            return MonoSingleton<GameStateManager>.Instance.CurrentGameState == GameState.BasePlanning;
        }
    }
}
