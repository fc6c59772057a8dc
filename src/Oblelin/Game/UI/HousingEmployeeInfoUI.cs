/*
 * Fills one employee row with name, class, level, salary, portrait and housing status, all read
 * from the employee's ECS components. The button listener is attached while the object is enabled,
 * and a click raises OnEmployeeInfoSelected with this row. CleanListener lets a pooling owner
 * clear subscribers before the row is reused.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class HousingEmployeeInfoUI : MonoBehaviour
    {
        [Header("emplyoyee info")]
        [SerializeField]
        private Image m_employeeIcon;
    
        [SerializeField]
        private TextMeshProUGUI m_employeeName;
    
        [SerializeField]
        private TextMeshProUGUI m_employeeClassName;
        
        [SerializeField]
        private TextMeshProUGUI m_employeeLevelText;
        
        [SerializeField]
        private TextMeshProUGUI m_employeeSalaryNumber;
        
        [SerializeField]
        private Image m_employeeAttributeIcon;
        
        [Header("emplyoyee house info")]
        [SerializeField]
        private Image m_hasHouseIcon;
        
        [SerializeField]
        private TextMeshProUGUI m_currentHouseStatusText;

        [SerializeField]
        private TextMeshProUGUI m_houseTMP;

        [Header("ui logic")]
        [SerializeField]
        private OblelinButton m_button;
        
        public event Action<HousingEmployeeInfoUI> OnEmployeeInfoSelected;
        
        /// <summary>
        /// Kept so that a subscriber given this row can find out which employee it shows.
        /// </summary>
        public Entity EmployeeEntity { get; private set; }

        /// <summary>
        /// Setup expects the employee to carry name, class, level and salary data; it reads each of
        /// them without checking.
        /// </summary>
        public void Setup(Entity employee)
        {
            EmployeeEntity = employee;
            m_employeeName.text = ECS.GetObject<EntityNameComponent>(employee).Name;

            m_employeeClassName.text = ECS.Get<CharacterClassComponent>(employee).Class.ToString();
            
            m_employeeLevelText.text = ECS.GetObject<global::Game.Character.Scripts.Level.BaseLevelData>(employee).Level.ToString();
            
            // The salary is shown with the ₡ sign in front, so a salary of 40 shows as ₡40.
            m_employeeSalaryNumber.text = $"₡{ECS.Get<SalaryComponent>(employee).Salary}";
            
            m_employeeIcon.sprite = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(employee);
            
            // Housing is optional. Without LivingComponent, the house icon and the status text are
            // both hidden.
            if (ECS.Has<LivingComponent>(EmployeeEntity))
            {
                var living = ECS.Get<LivingComponent>(EmployeeEntity);
            
                m_hasHouseIcon.enabled = true;
                var house = ECS.GetConfig<Building.BuildingConfig>(living.LivingAt);
                // The status shows the building config's name and the house entity's index, so a
                // house entity with index 12 shows as that name followed by -12.
                m_currentHouseStatusText.text = $"{house.GeneralInfo.Name}-{living.LivingAt.Index}";
                m_currentHouseStatusText.enabled = true;
            }
            else
            {
                m_hasHouseIcon.enabled = false;
                m_currentHouseStatusText.enabled = false;
            }
        }
        
        
        public void CleanListener()
        {
            // Clearing the event removes every subscriber, so callbacks from earlier uses of the
            // row do not pile up.
            OnEmployeeInfoSelected = null;
        }

        private void OnSelect()
        {
            OnEmployeeInfoSelected?.Invoke(this);
        }

        private void OnEnable()
        {
            m_button.OnClick.AddListener(OnSelect);
        }

        private void OnDisable()
        {
            m_button.OnClick.RemoveListener(OnSelect);
        }
    }
}
