/*
 * Debug overlay that draws immediate-mode buttons on each OnGUI pass and forwards each click to
 * the assigned GuardianAnomalyLogic. The buttons either toggle its AI or trigger one named skill
 * directly.
 */
using UnityEngine;

namespace Oblelin.Game.AI.GuardianDebug
{
    public class GuardianAnomalyDebugUI : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the inspector, because every button dereferences it without a null
        /// check.
        /// </summary>
        [SerializeField] private GuardianAnomalyLogic m_character;

        /// <summary>
        /// OnGUI can run several times per frame, once for each event; Button returns true only for
        /// the click, so each action fires once per press.
        /// </summary>
        private void OnGUI()
        {
            if (GUILayout.Button("AI On"))
            {
                m_character.EnableAI();
            }

            if (GUILayout.Button("AI Off"))
            {
                m_character.DisableAI();
            }

            if (GUILayout.Button("Shoot Combo"))
            {
                m_character.ShootComboSkill();
            }

            if (GUILayout.Button("Default Slash Combo"))
            {
                m_character.DefaultSlashComboSkill();
            }

            if (GUILayout.Button("ScytheBeam"))
            {
                m_character.ScytheBeamSkill();
            }

            if (GUILayout.Button("Slash Combo"))
            {
                m_character.SlashComboSkill();
            }

            if (GUILayout.Button("Bird Strike"))
            {
                m_character.BirdStrikeSkill();
            }
        }
    }
}
