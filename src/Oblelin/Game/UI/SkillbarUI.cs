/*
 * Connects the player's active skills and gauges to the HUD. On enable it finds the player logic
 * and the player ECS entity from the game configuration and subscribes to SkillsChanged. It then
 * fills every skill button once and sets up the health and energy gauges; on disable it
 * unsubscribes. UpdateSkills refreshes one button by index, setting it up from the skill in that
 * slot or marking it empty.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Game.General.Scripts.Player;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class SkillbarUI : UIWidget
    {
        private PlayerCharacterLogic  m_player;
        private Entity                m_entity;

        [SerializeField] List<SkillButtonUI> m_skills = new List<SkillButtonUI>();
        
        [SerializeField] GaugeUI             m_healthBar;
        [SerializeField] GaugeUI             m_energyBar;
        
        void OnEnable()
        {
            // Without a player nothing is subscribed and the buttons and gauges are left as they
            // are.
            m_player = GameData.Instance.Player?.GetComponent<PlayerCharacterLogic>();

            PlayerEntityConfig config = SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig;
            // Looked up even without a player; each button passes it to its tooltip.
            m_entity = Oblelin.Engine.GeneralECS.Common.ECS.GetSingletonByConfig(config);

            if (m_player != null)
            {
                m_player.ActiveSkillLogic.SkillsChanged += UpdateSkills;

                for (int i = 0; i < m_skills.Count; i++)
                {
                    UpdateSkills(i);
                }
                
                UpdateGauges();
            }
        }
        
        void OnDisable()
        {
            if (m_player)
            {
                m_player.ActiveSkillLogic.SkillsChanged -= UpdateSkills;
            }
        }
        
        void UpdateSkills(int index)
        {
            // Change events for indexes past the last button are ignored.
            if (index < m_skills.Count)
            {
                if (m_player.ActiveSkillLogic.TryGet(index, out var skill, out var config))
                {
                    // The slot index doubles as the button's index and picks which SkillN input
                    // flag the button sets.
                    m_skills[index].Setup(m_entity, skill, config, m_player.InputLogic, index, m_player.EnergyLogic);
                }
                else
                {
                    m_skills[index].SetEmpty();
                }
            }
        }

        void UpdateGauges()
        {
            m_healthBar.Setup(m_player.HealthLogic);
            m_energyBar.Setup(m_player.EnergyLogic);
        }
    }
}
