/*
 * Lets the user pick the player character or one of the employees, and reports each pick through a
 * single callback. The player uses a dedicated selection item. Employees go into a SelectionList
 * shown by a selection group, padded with Entity.Null so at least MIN_TOGGLES entries are present.
 * Choosing the player deselects the employee list; choosing a real employee deselects the player
 * item.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Character.UI
{
    /// <summary>
    /// Allows to view the list of Player character and employees
    /// </summary>
    public class CharacterListView : UIWidget
    {
        private Action<Entity> m_onCharacterSelected;
        /// <summary>
        /// With one valid employee, three Entity.Null placeholders are added to make four entries.
        /// </summary>
        private const int       MIN_TOGGLES = 4;
        
        [SerializeField] private CharacterSelectionItem m_playerSelectionItem;
        [SerializeField] private OblelinSelectionGroup m_employeeSelectionGroup;

        private SelectionList<Entity> m_employeeSelection;

        public void Setup(Entity playerEntity, IEnumerable<Entity> employees, Action<Entity> onCharacterSelected, Entity defaultSelected)
        {
            m_onCharacterSelected = onCharacterSelected;
            m_playerSelectionItem.Setup(playerEntity);
            m_playerSelectionItem.OnSelected += OnPlayerSelected;

            List<Entity> employeeList = new List<Entity>();

            foreach (Entity employee in employees)
            {
                // An employee is listed only if it has the equipment buffer and both skill
                // buffers.
                if (ECS.HasDynamicBuffer<EquipmentBufferData>(employee) &&
                    ECS.HasDynamicBuffer<ActiveSkillBufferData>(employee) &&
                    ECS.HasDynamicBuffer<PassiveSkillBufferData>(employee))
                {
                    // avoid adding invalid entities
                    employeeList.Add(employee);
                }
            }

            for (int i = employeeList.Count; i < MIN_TOGGLES; i++)
            {
                employeeList.Add(Entity.Null);
            }

            m_employeeSelection = new SelectionList<Entity>(employeeList, OnCharacterSelected);
            // Each list component is set up directly with its entity, including Entity.Null
            // placeholders.
            m_employeeSelection.SetSetupOverride((component, data) => component.ISetup(data));
            m_employeeSelectionGroup.Setup(m_employeeSelection);

            // A default that is not the player is looked up among the employees. If no entry
            // matches, only the list's Select decides what happens.
            if (defaultSelected == playerEntity)
            {
                OnPlayerSelected(playerEntity);
            }
            else
            {
                SelectEmployee(defaultSelected);
            }
        }

        public void SelectEmployee(Entity employee)
        {
            // The entry is matched by equality with the given entity.
            m_employeeSelection.Select(exist => exist == employee);
        }

        private void OnDisable()
        {
            m_playerSelectionItem.OnSelected -= OnPlayerSelected;
        }

        private void OnPlayerSelected(Entity entity)
        {
            m_playerSelectionItem.SetSelected(true);
            m_employeeSelection.Deselect();
            
            m_onCharacterSelected?.Invoke(entity);
        }

        private void OnCharacterSelected(Entity entity, bool instant)
        {
            // Placeholder entries are ignored, so they neither deselect the player nor reach the
            // callback.
            if (entity != Entity.Null)
            {
                m_playerSelectionItem.SetSelected(false);
                m_onCharacterSelected?.Invoke(entity);
            }
        }
    }
}
