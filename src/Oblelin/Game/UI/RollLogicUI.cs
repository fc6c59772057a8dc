/*
 * Displays the roll charges of a RollLogic as a number and a row of pip widgets. Setting data
 * subscribes to the charge events and picks the three-pip or seven-pip layout from MaxCharges. The
 * first MaxCharges pips of that layout are collected into m_rolls, and releasing data
 * unsubscribes. Charge changes, and every frame while recharging, call UpdateRollState. It fills
 * each pip and dispatches the CanRoll, NoCharges and MaxCharges states.
 */
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Game.General.Scripts.Player;
using UnityEngine;


namespace Oblelin.Game.UI
{
    public class RollLogicUI : DataWidget<RollLogic>, IUICustomEventProvider
    {
        public System.Type              AdditionalEvents => typeof(State);
        
        [SerializeField] private TextTarget      m_rollCount;
        [SerializeField] private GameObject      m_3rollContainer;
        [SerializeField] private RollWidgetUI[]  m_3rollView;
        [SerializeField] private GameObject      m_7rollContainer;
        [SerializeField] private RollWidgetUI[]  m_7rollView;
        
        /// <summary>
        /// Shown pips in display order, rebuilt by SetupRollPips so updates touch only the pips for
        /// the current maximum.
        /// </summary>
        List<RollWidgetUI> m_rolls = new List<RollWidgetUI>(7);
        
        protected override void OnDataRelease(RollLogic data)
        {
            data.ChargesIncreased -= OnChargesIncreased;
            data.ChargesDecreased -= OnChargesDecreased;
        }
        
        protected override void OnDataSet(RollLogic data)
        {
            data.ChargesIncreased += OnChargesIncreased;
            data.ChargesDecreased += OnChargesDecreased;

            SetupRollPips();
        }

        void OnChargesDecreased(int obj)
        {
            UpdateRollState(false);
        }

        void OnChargesIncreased(int obj)
        {
            UpdateRollState(false);
        }

        void SetupRollPips()
        {
            // Any maximum above 3 uses the seven-pip layout; for example 5 charges show that row
            // with its last two pips hidden.
            var seven = Data.MaxCharges > 3;

            m_3rollContainer.SetActive(!seven);
            m_7rollContainer.SetActive(seven);

            var container = seven ? m_7rollView : m_3rollView;

            // Only logs; the loop is bounded by the array length, so charges past it simply get no
            // pip.
            if (container.Length < Data.MaxCharges)
            {
                Debug.LogError($"Cannot show {Data.MaxCharges} rolls, only {container.Length} set in UI.");
            }
            
            // Cleared so pips from a previous RollLogic do not stay in the list.
            m_rolls.Clear();

            for (int i = 0; i < container.Length; i++)
            {
                if (i < Data.MaxCharges)
                {
                    container[i].ShowInstant();
                    m_rolls.Add(container[i]);
                }
                else
                {
                    container[i].HideInstant();
                }
            }

            // Instant so the initial state snaps into place without animating.
            UpdateRollState(true);
        }

        void Update()
        {
            if (HasData && Data.IsRecharging)
            {
                UpdateRollState(false);
            }
        }

        void UpdateRollState(bool instant)
        {
            var charges = Data.Charges;
            m_rollCount.Set(charges);

            float progress = Data.CurrentSlotFillingTime;
            float slotMax = Data.RechargeTime;
            
            for (int i = 0; i < m_rolls.Count; i++)
            {
                // With 2 charges and 3 pips, pips 0 and 1 are full, and pip 2 (index equal to
                // charges) shows recharge progress: 1.5 of a 3-second recharge fills it to 0.5.
                // Higher pips are empty, and at full charges every pip is full.
                if (charges > i)
                {
                    m_rolls[i].SetFill(1, instant);
                }
                else if (charges < i)
                {
                    m_rolls[i].SetFill(0, instant);
                }
                else
                {
                    m_rolls[i].SetFill(progress / slotMax, instant);
                }
            }

            // All three states are dispatched as on or off on every update, so they follow the
            // current count both ways.
            m_dispatcher.Dispatch(State.CanRoll, charges >= 1, instant);
            m_dispatcher.Dispatch(State.NoCharges, charges < 1, instant);
            m_dispatcher.Dispatch(State.MaxCharges, charges == Data.MaxCharges, instant);
        }

        enum State
        {
            /// <summary>
            /// Bit flags starting at bit 20; RollWidgetUI and SkillButtonUI use the same range for
            /// their own states.
            /// </summary>
            CanRoll    = 1 << 20,
            NoCharges  = 1 << 21,
            MaxCharges = 1 << 22,
        }
    }
}
