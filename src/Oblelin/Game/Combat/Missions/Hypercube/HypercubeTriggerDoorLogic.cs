/*
 * Opens and closes a door from a trigger volume in one of two modes. In player-only mode, the
 * player entering or leaving sets the animator's Open flag and posts the open or close sound
 * event. Otherwise any character counts, and the set of characters inside decides the door's
 * state. The door opens and its NavMesh obstacle is disabled when the first character arrives, and
 * both revert when the last one leaves or dies. Trigger subscriptions follow OnEnable and
 * OnDisable.
 */
using System.Collections.Generic;
using AK.Wwise;
using Oblelin.Engine;
using Oblelin.Game.AI;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.Combat.Missions.Hypercube
{
    public class HyperCubeTriggerDoorLogic : MonoBehaviour
    {
        [SerializeField] private bool m_playerOnly = true;
        [SerializeField] private Animator m_animator;
        [SerializeField] private TriggerCallback m_trigger;
        [SerializeField] private NavMeshObstacle m_obstacle;
        [SerializeField] private AK.Wwise.Event m_openEvent;
        [SerializeField] private AK.Wwise.Event m_closeEvent;

        private const string OPEN_PARAMETER = "Open";

        /// <summary>
        /// Characters inside the trigger in any-character mode; each entry carries a death
        /// subscription that RemoveCharacter undoes.
        /// </summary>
        private readonly HashSet<BaseCharacterLogic> m_characters = new HashSet<BaseCharacterLogic>();
        private int m_openHash;

        private void Awake()
        {
            m_openHash = Animator.StringToHash(OPEN_PARAMETER);
        }

        private void OnEnable()
        {
            m_trigger.OnEnter += OnEnter;
            m_trigger.OnExit += OnExit;
        }

        private void OnDisable()
        {
            m_trigger.OnEnter -= OnEnter;
            m_trigger.OnExit -= OnExit;
        }

        private void OnEnter(Collider other)
        {
            if (m_playerOnly)
            {
                if (other.CompareTag("Player"))
                    SetDoorOpened(true);
            }
            else
            {
                var character = other.GetComponent<BaseCharacterLogic>();
                if (character != null)
                {
                    // Only the step from empty to non-empty opens the door and disables the
                    // obstacle so agents can path through.
                    if (m_characters.Count == 0)
                    {
                        m_animator.SetBool(m_openHash, true);
                        m_obstacle.enabled = false;
                    }

                    character.Damageable.DeathOfEvent += OnDeath;
                    m_characters.Add(character);
                }
            }
        }

        private void OnDeath(BaseDamageable damageable)
        {
            RemoveCharacter(damageable.GetComponent<BaseCharacterLogic>());
        }

        private void RemoveCharacter(BaseCharacterLogic characterLogic)
        {
            characterLogic.Damageable.DeathOfEvent -= OnDeath;
            m_characters.Remove(characterLogic);

            // Closing waits until the set is empty, so with two characters inside the door stays
            // open until both have left or died.
            if (m_characters.Count == 0)
            {
                m_animator.SetBool(m_openHash, false);
                m_obstacle.enabled = true;
            }
        }

        private void OnExit(Collider other)
        {
            if (m_playerOnly)
            {
                if (other.CompareTag("Player"))
                    SetDoorOpened(false);
            }
            else
            {
                var character = other.GetComponent<BaseCharacterLogic>();
                if (m_characters.Contains(character))
                {
                    RemoveCharacter(character);
                }
            }
        }

        public void SetDoorOpened(bool open)
        {
            if (open)
                m_openEvent.Post(gameObject);
            else
                m_closeEvent.Post(gameObject);

            m_animator.SetBool(m_openHash, open);
        }

        public void SetOpenProgress(float progress)
        {
            // Jumps layer 0 to the state hashed from Open at the given normalized time, so 0.5
            // shows that state halfway through.
            m_animator.Play(m_openHash, 0, progress);
        }
    }
}
