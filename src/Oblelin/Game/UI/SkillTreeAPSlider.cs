/*
 * Lets the player spend unspent attribute points on one selected attribute of a character entity
 * before committing them, through a plus/minus pair, a draggable preview slider and clickable
 * pivot nodes. Each input changes the shared AttributeModificationHandle and then dispatches
 * ATTRIBUTES_POINTS_TEMPORARY_CHANGED; OnAPTempChanged is the single place that redraws texts,
 * button states and the slider from the handle. The slider is piecewise linear: the pivots split
 * its width into segments of different cost per point, so the per-point units must be built in
 * OnDataSet before Refresh converts values to ratios. ApplyModification writes the pending points
 * into the ECS components and resets the handle.
 */
using AK.Wwise;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Character.UI;
using Oblelin.Game.Input;
using DG.Tweening;
using Game.Character.Scripts.Level;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using CharacterAttribute = Oblelin.Game.Character.CharacterAttribute;

namespace Oblelin.Game.UI
{
    public class SkillTreeAPSlider : DataWidget<Entity>, IUIEnumEventProvider<CharacterAttribute>
    {
        [SerializeField] private TMPro.TextMeshProUGUI m_currentValue;
        [SerializeField] private TMPro.TextMeshProUGUI m_addedValue;
        [SerializeField] private OblelinButton          m_plusButton;
        [SerializeField] private OblelinButton          m_minusButton;

        /// <summary>
        /// Shows the committed value and tweens to it; m_APChangeSlider below is the draggable
        /// preview of the pending value.
        /// </summary>
        [SerializeField] private Slider          m_APSlider;
        [SerializeField] private OblelinCustomSlider                  m_APChangeSlider;
        [SerializeField] private TMPro.TextMeshProUGUI               m_sliderChangeCurrentValue;
        /// <summary>
        /// Read in order, with ascending PivotValue and ascending x positions, to build
        /// m_sliderUnits; the unit table has five slots.
        /// </summary>
        [SerializeField] private SliderPivot[]                       m_sliderPivots;
        [SerializeField] private SkillTreePivotNode[]                m_pivotNodes;
        [SerializeField] private RectTransform                       m_sliderStandardTransform;

        [SerializeField] private OblelinButton m_confirmButton;

        [SerializeField] private AK.Wwise.Event m_applyModificationSfx;

        private CharacterAttribute m_targetAttribute;
        /// <summary>
        /// Holds the pending, uncommitted point changes and the pool of available points; it is
        /// recreated per entity and reset after each apply.
        /// </summary>
        private AttributeModificationHandle m_modificationHandle;
        /// <summary>
        /// The attribute's value when Refresh ran, so the displayed value is always this plus the
        /// handle's pending points.
        /// </summary>
        private int m_originalValue;

        private void ClearModificationHandle()
        {
            m_modificationHandle?.Clear();
            m_modificationHandle = null;
        }

        protected override void OnDataSet(Entity data)
        {
            EventBus.AddListener<AttributePointChangeData>(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, OnAPTempChanged);
            m_plusButton.OnClick.AddListener(OnAddAttribute);
            m_minusButton.OnClick.AddListener(OnRemoveAttribute);
            m_APChangeSlider.OnValueChanged.AddListener(OnSliderValueChange);
            m_APChangeSlider.OnHandleUp += OnSliderHandleUp;
            InputManager.UI.Confirm.performed += OnConfirm;
            m_confirmButton.OnClick.AddListener(ApplyModification);
            // Width of the reference rect that the pivot x positions are measured against.
            float width = m_sliderStandardTransform.rect.width;
            int pivotCount = m_sliderPivots.Length;
            float sliderX = 0;
            uint prevPivotVal = 0;
            
            for (int i = 0; i < pivotCount; i++)
            {
                SliderPivot sliderPivot = m_sliderPivots[i];
                uint pivotVal = sliderPivot.PivotValue;
                float posX = sliderPivot.PivotTransform.anchoredPosition.x;
                // Slider percent per attribute point in segment i. For example, with width 400, a
                // first pivot of value 1 at x 4 gives 4/(400*1)*100 = 1, and a second of value 10
                // at x 76 gives 72/(400*9)*100 = 2.
                m_sliderUnits[i] = ((posX - sliderX) / (width * (pivotVal - prevPivotVal))) * 100;
                sliderX = posX;
                prevPivotVal = pivotVal;
            }

            // Any handle left from a previous entity is cleared before a new one is made. When the
            // entity has no BaseLevelData the handle holds no available points.
            ClearModificationHandle();
            if (ECS.HasObject<BaseLevelData>(Data))
            {
                BaseLevelData bData = ECS.GetObject<BaseLevelData>(Data);
                m_modificationHandle = new AttributeModificationHandle(Mathf.FloorToInt(bData.AttributePoints));
            }
            else
            {
                m_modificationHandle = new AttributeModificationHandle(0);
            }

            // Each node reports a clicked target value; OnDataRelease unhooks the same handler.
            foreach (SkillTreePivotNode node in m_pivotNodes)
            {
                node.OnClickLevel += OnClickNode;
            }
            // Starts on the attribute with index 0.
            Refresh(0);
        }
        
        protected override void OnDataRelease(Entity data)
        {
            ClearModificationHandle();
            foreach (SkillTreePivotNode node in m_pivotNodes)
            {
                node.OnClickLevel -= OnClickNode;
                node.Clear(false, AnimationFactory.None);
            }
            EventBus.RemoveListener<AttributePointChangeData>(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, OnAPTempChanged);
            m_plusButton.OnClick.RemoveListener(OnAddAttribute);
            m_minusButton.OnClick.RemoveListener(OnRemoveAttribute);
            m_APChangeSlider.OnValueChanged.RemoveListener(OnSliderValueChange);
            m_confirmButton.OnClick.RemoveListener(ApplyModification);
            m_APChangeSlider.OnHandleUp -= OnSliderHandleUp;
            
            InputManager.UI.Confirm.performed -= OnConfirm;
        }

        /// <summary>
        /// Switches the widget to an attribute: it sets up the pivot nodes, reads the attribute's
        /// current value from the entity, discards pending points and clamps the preview slider.
        /// </summary>
        public void Refresh(int attributeIdx)
        {
            m_dispatcher.SetState((CharacterAttribute)attributeIdx);
            
            foreach (SkillTreePivotNode pivotNode in m_pivotNodes)
            {
                pivotNode.Setup(new SkillTreeAttributeButton.AttributeParameters()
                {
                    Attribute      = (CharacterAttribute)attributeIdx,
                    CharacterEntity = Data,
                });
            }

            m_targetAttribute                              = (CharacterAttribute)attributeIdx;
            CharacterAttributesComponent cAttrComp = ECS.Get<CharacterAttributesComponent>(Data);
            int pValue                                     = (int)cAttrComp.Get(m_targetAttribute);
            m_originalValue                                = pValue;
            InitSliderValue(pValue);
            // The drag is limited to the range from the current value up to current plus available
            // points, so the slider can neither remove committed points nor spend more than the
            // pool.
            float minCap = APvalueToSliderRatio(pValue);
            float maxCap = APvalueToSliderRatio(pValue + m_modificationHandle.AvailablePoints );
            m_APChangeSlider.SetValueLimiter(minCap,  maxCap);
        }

        private void InitSliderValue(int currentValue)
        {
            m_currentValue.text        = currentValue.ToString();
            m_addedValue.text          = "";
            m_sliderChangeCurrentValue.text = currentValue.ToString();
            UpdateSliderValue(m_APSlider, currentValue);
            UpdateSliderValue(m_APChangeSlider, currentValue);
            // Discards any pending points, so switching attribute or cancelling drops uncommitted
            // changes.
            m_modificationHandle.Clear();
            m_plusButton.Interactable = m_modificationHandle.CanAdd;
            m_minusButton.Interactable = m_modificationHandle.CanSubstract(m_targetAttribute);
            
            // Tells listeners that the temporary change is gone so they redraw from the cleared
            // handle.
            AttributePointChangeData atpcData = new AttributePointChangeData(m_targetAttribute, -m_modificationHandle.TotalAdded, false);
            EventBus.Dispatch(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, atpcData);
        }

        /// <summary>
        /// Shared redraw for every change source. When the change came from the slider, the slider
        /// is left where the user's drag put it; otherwise it is moved to the rounded value.
        /// </summary>
        private void OnAPTempChanged(AttributePointChangeData attributePointChangeData)
        {
            
            int addedAttr = m_modificationHandle.GetAttribute(m_targetAttribute);
            int newVal = m_originalValue + addedAttr;
            
            m_addedValue.text = "+" + addedAttr.ToString();
            m_sliderChangeCurrentValue.text = newVal.ToString();

            if (!attributePointChangeData.IsFromSlider)
            {
                UpdateSliderValue(m_APChangeSlider, newVal);
            }

            m_plusButton.Interactable = m_modificationHandle.CanAdd;
            m_minusButton.Interactable = m_modificationHandle.CanSubstract(m_targetAttribute);
            // Confirm is only enabled while this attribute has points pending.
            m_confirmButton.Interactable = addedAttr > 0;
        }

        /// <summary>
        /// Maps an attribute value to a slider percentage by summing each crossed segment's points
        /// times its unit. With the units above, value 5 gives 1 + (5 - 1) * 2 = 9; values at or
        /// below the first pivot give units[0].
        /// </summary>
        private float APvalueToSliderRatio(int value)
        {
            float sliderRatio =  m_sliderUnits[0];
            
            for (int i = 0; i < m_sliderPivots.Length - 1; i++)
            {
                if (value > m_sliderPivots[i].PivotValue)
                {
                    sliderRatio += (Mathf.Min(value, m_sliderPivots[i + 1].PivotValue) - m_sliderPivots[i].PivotValue) * m_sliderUnits[i + 1];
                }
            }

            // Values of 100 or more pin the slider to its end regardless of the pivots.
            if (value >= 100)
            {
                sliderRatio = 100f;
            }

            return sliderRatio;
        }

        /// <summary>
        /// The display slider tweens over 0.2 s, while the custom slider is set without notify so
        /// moving it here does not re-enter OnSliderValueChange.
        /// </summary>
        private void UpdateSliderValue<T>(T sliderItem, int value)
        {
            float sliderRatio = APvalueToSliderRatio(value);

            switch (sliderItem)
            {
                case Slider slider:
                    slider.DOValue(sliderRatio, .2f);
                    break;
                case OblelinCustomSlider customSlider:
                    customSlider.SetValueWithoutNotify(sliderRatio);
                    break;
            }
        }


        /// <summary>
        /// Inverse of APvalueToSliderRatio: it walks the segments until the cumulative ratio passes
        /// the input, then divides the remainder by that segment's unit. With the units above,
        /// ratio 9 gives 1 + (9 - 1) / 2 = 5.
        /// </summary>
        private float SliderRatioToAPValue(float sliderRatio)
        {
            if (sliderRatio < m_sliderUnits[0])
            {
                return 0;
            }

            float   prevPivotVal     = m_sliderPivots[0].PivotValue;
            float prevRatioVal      = m_sliderUnits[0];
            
            for (int i = 0; i < m_sliderPivots.Length - 1; i++)
            {
                float newCumulatedRatioVal =
                    prevRatioVal + m_sliderUnits[i + 1] * (m_sliderPivots[i + 1].PivotValue - m_sliderPivots[i].PivotValue);
                
                if (sliderRatio < newCumulatedRatioVal)
                {
                    return prevPivotVal + (sliderRatio - prevRatioVal) / m_sliderUnits[i + 1];
                }

                prevPivotVal = m_sliderPivots[i + 1].PivotValue;
                prevRatioVal       = newCumulatedRatioVal;
            }


            // A ratio past the last pivot's segment counts as the top value.
            return 100;
        }

        private void OnAddAttribute()
        {
            this.m_modificationHandle.AddPoint(this.m_targetAttribute);
            AttributePointChangeData atpcData = new AttributePointChangeData(m_targetAttribute, m_modificationHandle.GetAttribute(m_targetAttribute), false);
            EventBus.Dispatch(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, atpcData);
        }
        
        private void OnRemoveAttribute()
        {
            this.m_modificationHandle.SubstractPoint(this.m_targetAttribute);
            AttributePointChangeData atpcData = new AttributePointChangeData(m_targetAttribute, m_modificationHandle.GetAttribute(m_targetAttribute), false);
            EventBus.Dispatch(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, atpcData);
        }

        /// <summary>
        /// The node gives an absolute target value, so the delta from the current displayed value
        /// is applied. For example, original 5 with 2 pending and a click on 10 changes by 3.
        /// </summary>
        private void OnClickNode(int value)
        {
            int addedAttr = m_modificationHandle.GetAttribute(m_targetAttribute);
            int currValue = m_originalValue + addedAttr;
            int change = value - currValue;
            this.m_modificationHandle.ChangePoint(this.m_targetAttribute, change);
            AttributePointChangeData atpcData = new AttributePointChangeData(m_targetAttribute, m_modificationHandle.GetAttribute(m_targetAttribute), false );
            EventBus.Dispatch(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, atpcData);
        }

        /// <summary>
        /// The float value is truncated, so ratio 10 in the example gives 5.5 and a target of 5.
        /// The event is flagged as coming from the slider so the handle is not snapped while
        /// dragging.
        /// </summary>
        private void OnSliderValueChange(float value)
        {
            float newAPValue = SliderRatioToAPValue(value);
            newAPValue = Mathf.Max(newAPValue, 0);
            int addedAttr = m_modificationHandle.GetAttribute(m_targetAttribute);
            int currValue = m_originalValue + addedAttr;
            int change = (int)newAPValue - currValue;
            this.m_modificationHandle.ChangePoint(this.m_targetAttribute, change);
            AttributePointChangeData atpcData = new AttributePointChangeData(m_targetAttribute, m_modificationHandle.GetAttribute(m_targetAttribute), true);
            EventBus.Dispatch(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, atpcData);
        }

        /// <summary>
        /// On release the same state is re-dispatched as not from the slider, which snaps the
        /// handle to the whole-point position.
        /// </summary>
        private void OnSliderHandleUp()
        {
            AttributePointChangeData atpcData = new AttributePointChangeData(m_targetAttribute, m_modificationHandle.GetAttribute(m_targetAttribute), false);
            EventBus.Dispatch(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, atpcData);
        }

        private float[] m_sliderUnits = new float[5];

        [System.Serializable]
        private struct SliderPivot
        {
            public RectTransform PivotTransform;
            public uint PivotValue;
        }

        private void OnConfirm(InputAction.CallbackContext obj)
        {
            ApplyModification();
        }

        public void ApplyModification()
        {
            if (!ECS.EntityManager.HasComponent<PlayerCharacterComponent>(Data))
            {
                return;
            }
            
            if (m_modificationHandle != null && m_modificationHandle.TotalAdded > 0)
            {
                BaseLevelData levelData = ECS.GetObject<BaseLevelData>(Data);
                CharacterAttributesComponent cAttrComp = ECS.Get<CharacterAttributesComponent>(Data);
                // Apply edits the local cAttrComp through ref and reports how many points it used;
                // ECS.Set stores the result on the entity, and the same count is taken from the
                // level's point pool.
                m_modificationHandle.Apply(ref cAttrComp, out int changes);
                ECS.Set(Data, cAttrComp);
                levelData.AttributePoints -= changes;
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                // The handle is reset with the new pool before Refresh, so the slider limits use
                // the points left after the apply.
                m_modificationHandle.Reset((int)levelData.AttributePoints);
                Refresh((int)m_targetAttribute);
                EventBus.WithContext(Data).Dispatch(CharacterEvents.ATTRIBUTES_MODIFIED);
                
                m_applyModificationSfx.Post(gameObject);
            }
        }

        /// <summary>
        /// Drops pending points by refreshing the same attribute; it does nothing when nothing was
        /// added.
        /// </summary>
        public void OnCancel(BaseEventData eventData)
        {
            if (m_modificationHandle.TotalAdded > 0)
            {
                Refresh((int)m_targetAttribute);
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }
}
