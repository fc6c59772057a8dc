/*
 * Implements a slider that maps a float between a minimum and maximum onto the anchors of a fill
 * rect and a handle rect, and lets the user change it by pointer drag or arrow navigation. Every
 * value change goes through Set, which clamps to the limiter range (rounding when whole numbers
 * are on), stores the value, redraws through UpdateVisuals and optionally raises OnValueChanged.
 * Pointer presses and drags turn the screen position into a 0..1 position along the slider's axis
 * inside the handle's parent rect, or the fill's parent when there is no handle. Pressed and hover
 * states are sent to a linked UIEventDispatcher as extra flag values. Until OnEnable has cached
 * the parent rects and set the limiters, UpdateVisuals does nothing and ClampValue clamps every
 * value to 0.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// ExecuteAlways makes Update, OnEnable and the other callbacks run in edit mode too, so the
    /// fill and handle anchors follow the serialized value in the editor.
    /// </summary>
    [AddComponentMenu("UI/Oblelin Custom Slider", 33), RequireComponent(typeof(RectTransform)), ExecuteAlways]
    public class OblelinCustomSlider : Selectable, IDragHandler, IEventSystemHandler, IInitializePotentialDragHandler, ICanvasElement, IDropHandler, IEndDragHandler, IUICustomEventProvider, IUIEventProvider, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Receives the Pressed and Hightlight flags from the pointer handlers and is exposed as
        /// LinkedDispatcher.
        /// </summary>
        [SerializeField]
        private UIEventDispatcher m_dispatcher;
        private const float HANDLE_RECT_DOWN_SCALER = 1.5f;
        /// <summary>
        /// Its anchors are driven along the axis, or, when it carries an Image of type Filled, that
        /// image's fillAmount is set instead; it is nulled if it is the slider's own RectTransform.
        /// </summary>
        [SerializeField]
        private RectTransform m_fillRect;
        /// <summary>
        /// Both of its anchors on the axis are set to the normalized value, so the handle sits at
        /// that point of its parent; it is nulled if it is the slider's own RectTransform.
        /// </summary>
        [SerializeField]
        private RectTransform m_handleRect;
        /// <summary>
        /// Chooses the axis (horizontal for LeftToRight and RightToLeft) and whether the value runs
        /// reversed (RightToLeft and TopToBottom).
        /// </summary>
        [SerializeField, Space]
        private Direction m_direction;
        [SerializeField]
        private float m_minValue;
        [SerializeField]
        private float m_maxValue = 1;
        [SerializeField]
        private bool m_wholeNumbers;
        [SerializeField]
        [Space]
        private SliderEvent m_onValueChanged = new SliderEvent();
        /// <summary>
        /// Raw stored value; Set compares the clamped input against it to skip updates that change
        /// nothing.
        /// </summary>
        [SerializeField]
        protected float m_value;
        /// <summary>
        /// Pointer position inside the handle when the press landed on it; UpdateDrag subtracts it
        /// from the cursor, so dragging is measured from where the handle was grabbed. Every press
        /// resets it to zero.
        /// </summary>
        private Vector2 m_offset = Vector2.zero;

        private Image m_fillImage;
        private Transform m_fillTransform;
        private RectTransform m_fillContainerRect;
        private Transform m_handleTransform;
        private RectTransform m_handleContainerRect;

        /// <summary>
        /// Effective clamp range used by ClampValue, kept inside MinValue..MaxValue by
        /// SetValueLimiter; both limiters start at 0.
        /// </summary>
        private float m_minValueLimiter;
        private float m_maxValueLimiter;

        /// <summary>
        /// Marks the fill and handle anchors as driven by this component, so the editor shows them
        /// as controlled; UpdateVisuals rebuilds it and OnDisable clears it.
        /// </summary>
        private DrivenRectTransformTracker m_tracker;
        /// <summary>
        /// When true, the next Update reapplies the stored value silently and redraws, then clears
        /// the flag.
        /// </summary>
        private bool m_delayedUpdateVisuals;

        /// <summary>
        /// Raised by OnDrop and by OnEndDrag; on drag end OnEndDragEvent fires first.
        /// </summary>
        public Action OnHandleUp;
        public Action OnEndDragEvent;

        /// <summary>
        /// Step used by OnMove: 1 with whole numbers, otherwise a tenth of the range, e.g. 0.1 for
        /// 0..1 or 5 for 0..50.
        /// </summary>
        private float m_stepSize
        {
            get
            {
                return this.WholeNumbers ? 1 : (this.MaxValue - this.MinValue) * 0.1F;
            }
        }

        Transform ICanvasElement.transform
        {
            get
            {
                return this.transform;
            }
        }

        /// <summary>
        /// Enum type of the extra flags (Pressed, Hightlight) this slider dispatches, reported
        /// through AdditionalEvents.
        /// </summary>
        private static readonly Type _additionalEvents = typeof(AdditionalUIState);
        public Type AdditionalEvents => _additionalEvents;
        public UIEventDispatcher LinkedDispatcher => this.m_dispatcher;
        public RectTransform FillRect => this.m_fillRect;
        public RectTransform HandleRect => this.m_handleRect;
        public Direction SliderDirection => this.m_direction;
        /// <summary>
        /// Setting this neither redraws nor reclamps the value; the limiters pick up the new
        /// minimum only on the next SetValueLimiter call.
        /// </summary>
        public float MinValue
        {
            get
            {
                return this.m_minValue;
            }
            set
            {
                this.m_minValue = value;
            }
        }
        /// <summary>
        /// The setter redraws with the new range, but the clamp limiters keep their old bounds
        /// until SetValueLimiter runs again.
        /// </summary>
        public float MaxValue
        {
            get
            {
                return this.m_maxValue;
            }
            set
            {
                m_maxValue = value;
                UpdateVisuals();
            }
        }
        public bool WholeNumbers
        {
            get
            {
                return this.m_wholeNumbers;
            }
            set
            {
                m_wholeNumbers = value;
                UpdateVisuals();
            }
        }
        /// <summary>
        /// Reads are rounded when WholeNumbers is on, even if the stored value was saved unrounded
        /// before the flag changed; writes go through Set and raise OnValueChanged.
        /// </summary>
        public virtual float Value
        {
            get
            {
                return this.WholeNumbers ? Mathf.Round(this.m_value) : this.m_value;
            }
            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Clamps and redraws like the Value setter, but does not raise OnValueChanged.
        /// </summary>
        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        /// <summary>
        /// Position of Value within MinValue..MaxValue as 0..1, or 0 when the two are approximately
        /// equal. Example: for range 10..20, a value of 15 reads as 0.5, and writing 0.25 stores
        /// 12.5 before clamping.
        /// </summary>
        public float NormalizedValue
        {
            get
            {
                return Mathf.Approximately(MinValue, MaxValue) ? 0 : Mathf.InverseLerp(MinValue, MaxValue, Value);
            }
            set
            {
                Value = Mathf.Lerp(MinValue, MaxValue, value);
            }
        }
        public OblelinCustomSlider.SliderEvent OnValueChanged
        {
            get
            {
                return this.m_onValueChanged;
            }
            set
            {
                this.m_onValueChanged = value;
            }
        }

        protected OblelinCustomSlider() { }

        /// <summary>
        /// The ICanvasElement callbacks are empty; anchors are updated directly in UpdateVisuals.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        /// <summary>
        /// References are cached first because UpdateVisuals only drives rects whose parents were
        /// found. SetValueLimiter then moves the value to MinValue without notifying, so the later
        /// Set of m_value changes nothing.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            this.UpdateCachedReferences();
            this.SetValueLimiter(m_minValue, m_maxValue);
            this.Set(this.m_value, false);
            this.UpdateVisuals();
        }
        /// <summary>
        /// Clearing the tracker hands the anchors back to the editor while the slider is disabled.
        /// </summary>
        protected override void OnDisable()
        {
            this.m_tracker.Clear();
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (this.m_delayedUpdateVisuals)
            {
                this.m_delayedUpdateVisuals = false;
                this.Set(this.m_value, false);
                this.UpdateVisuals();
            }
        }

        /// <summary>
        /// Runs after an animation has written the serialized fields directly, bypassing Set. It
        /// reclamps the value, reads the position the fill (fillAmount or anchor) or the handle
        /// currently shows, redraws, and raises OnValueChanged only if that position differs from
        /// the new NormalizedValue.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            this.m_value = this.ClampValue(this.m_value);
            float previousAnchor = this.NormalizedValue;
            if (this.m_fillContainerRect != null)
            {
                if (this.m_fillImage != null && this.m_fillImage.type == Image.Type.Filled)
                {
                    previousAnchor = this.m_fillImage.fillAmount;
                }
                else
                {
                    // For a reversed fill the shown position is 1 minus anchorMin on the axis,
                    // matching how UpdateVisuals places it.
                    previousAnchor = this.reverseValue ? 1f - this.m_fillRect.anchorMin[(int)this.axis] : this.m_fillRect.anchorMax[(int)this.axis];
                }
            }
            else if (this.m_handleContainerRect != null)
            {
                previousAnchor = this.reverseValue ? 1f - this.m_handleRect.anchorMin[(int)this.axis] : this.m_handleRect.anchorMin[(int)this.axis];
            }

            this.UpdateVisuals();
            if (previousAnchor != this.NormalizedValue)
            {
                UISystemProfilerApi.AddMarker("Slider.value", this);
                this.OnValueChanged.Invoke(this.m_value);
            }
        }

        /// <summary>
        /// A fill or handle that is missing or is the slider's own RectTransform is treated as
        /// absent, so visuals and dragging ignore it. Their parents provide the anchor space and
        /// the drag area.
        /// </summary>
        private void UpdateCachedReferences()
        {
            if (this.m_fillRect && this.m_fillRect != (RectTransform)this.transform)
            {
                this.m_fillTransform = this.m_fillRect.transform;
                this.m_fillImage = this.m_fillRect.GetComponent<Image>();
                if (this.m_fillTransform.parent != null)
                {
                    this.m_fillContainerRect = this.m_fillTransform.parent.GetComponent<RectTransform>();
                }
            }
            else
            {
                this.m_fillRect = null;
                this.m_fillContainerRect = null;
                this.m_fillImage = null;
            }
            if (this.m_handleRect && this.m_handleRect != (RectTransform)this.transform)
            {
                this.m_handleTransform = this.m_handleRect.transform;
                if (this.m_handleTransform.parent != null)
                {
                    this.m_handleContainerRect = this.m_handleTransform.parent.GetComponent<RectTransform>();
                }
            }
            else
            {
                this.m_handleRect = null;
                this.m_handleContainerRect = null;
            }
        }

        /// <summary>
        /// Clamps to the limiters rather than to MinValue and MaxValue. Example: with limiters
        /// 2..8, an input of 9.6 becomes 8, and with whole numbers on, 3.4 becomes 3.
        /// </summary>
        private float ClampValue(float input)
        {
            float newValue = Mathf.Clamp(input, this.m_minValueLimiter, this.m_maxValueLimiter);
            if (this.WholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
            return newValue;
        }

        /// <summary>
        /// Intersects the requested range with MinValue..MaxValue, then moves the value to the new
        /// lower bound without notifying. Example: range 0..10 with limiters (-5, 6) gives 0..6 and
        /// a value of 0.
        /// </summary>
        public virtual void SetValueLimiter(float minLimiter, float maxLimiter)
        {
            this.m_minValueLimiter = Mathf.Max(minLimiter, this.MinValue);
            this.m_maxValueLimiter = Mathf.Min(maxLimiter, this.MaxValue);
            SetValueWithoutNotify(m_minValueLimiter);
        }

        /// <summary>
        /// Returns early when the clamped input equals the stored value, so an input that clamps to
        /// the current value causes no redraw and no callback.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback = true)
        {
            float currentValue = this.ClampValue(input);
            if (this.m_value == currentValue)
            {
                return;
            }
            this.m_value = currentValue;
            this.UpdateVisuals();
            if (sendCallback)
            {
                UISystemProfilerApi.AddMarker("Slider.value", this);
                this.m_onValueChanged.Invoke(currentValue);
            }
        }
        /// <summary>
        /// Keeps the anchors in step when the slider's rect is resized, but only while it is
        /// active.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            if (!this.IsActive())
            {
                return;
            }
            this.UpdateVisuals();
        }

        private Axis axis
        {
            get
            {
                return (this.m_direction == Direction.LeftToRight || this.m_direction == Direction.RightToLeft) ? Axis.Horizontal : Axis.Vertical;
            }
        }

        private bool reverseValue
        {
            get
            {
                return this.m_direction == Direction.RightToLeft || this.m_direction == Direction.TopToBottom;
            }
        }

        /// <summary>
        /// The tracker is cleared and refilled each time, so only rects that are present now stay
        /// driven. The fill spans from one end to the normalized point. Example: horizontal with
        /// value 0.3 gives x anchors of 0 and 0.3; reversed gives 0.7 and 1. A Filled image keeps
        /// full anchors and gets fillAmount instead.
        /// </summary>
        private void UpdateVisuals()
        {
            this.m_tracker.Clear();
            if (this.m_fillContainerRect != null)
            {
                this.m_tracker.Add(this, this.m_fillRect, DrivenTransformProperties.Anchors);
                Vector2 fillAnchorMin = Vector2.zero;
                Vector2 fillAnchorMax = Vector2.one;
                if ((this.m_fillImage != null) && (this.m_fillImage.type == Image.Type.Filled))
                {
                    this.m_fillImage.fillAmount = this.NormalizedValue;
                }
                else if (this.reverseValue)
                {
                    fillAnchorMin[(int)this.axis] = 1f - this.NormalizedValue;
                }
                else
                {
                    fillAnchorMax[(int)this.axis] = this.NormalizedValue;
                }
                this.m_fillRect.anchorMin = fillAnchorMin;
                this.m_fillRect.anchorMax = fillAnchorMax;
            }
            if (this.m_handleContainerRect != null)
            {
                this.m_tracker.Add(this, this.m_handleRect, DrivenTransformProperties.Anchors);
                Vector2 handleAnchorMin = Vector2.zero;
                Vector2 handleAnchorMax = Vector2.one;
                // The handle shrinks to a point on the axis at the normalized position, mirrored
                // when reversed, and spans the whole parent on the other axis.
                handleAnchorMin[(int)this.axis] = handleAnchorMax[(int)this.axis] = (this.reverseValue ? (1f - this.NormalizedValue) : this.NormalizedValue);
                this.m_handleRect.anchorMin = handleAnchorMin;
                this.m_handleRect.anchorMax = handleAnchorMax;
            }
        }

        /// <summary>
        /// Measures the cursor from the lower-left corner of the parent rect, subtracts the grab
        /// offset, divides by the rect's length on the axis and clamps to 0..1. Example: a 200-wide
        /// rect with the cursor 50 in and no offset gives 0.25, or 0.75 when reversed. It does
        /// nothing if the length is zero or the point cannot be projected.
        /// </summary>
        private void UpdateDrag(PointerEventData eventData, Camera cam)
        {
            RectTransform clickRect = this.m_handleContainerRect ?? this.m_fillContainerRect;
            if (clickRect != null && clickRect.rect.size[(int)this.axis] > 0f)
            {
                Vector2 pos = eventData.position;

                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRect, pos, cam, out Vector2 localCursor))
                {
                    return;
                }

                localCursor -= clickRect.rect.position;
                float val = Mathf.Clamp01((localCursor - this.m_offset)[(int)this.axis] / clickRect.rect.size[(int)this.axis]);
                this.NormalizedValue = (this.reverseValue ? (1f - val) : val);
            }
        }

        /// <summary>
        /// Only the left button on an active, interactable slider may move the value.
        /// </summary>
        private bool MayDrag(PointerEventData eventData)
        {
            return this.IsActive() && this.IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        /// <summary>
        /// A press on the handle records the grab offset and leaves the value alone; a press
        /// anywhere else jumps the value to that point. Pressed is dispatched only after MayDrag
        /// passes.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!this.MayDrag(eventData))
            {
                return;
            }
            base.OnPointerDown(eventData);
            this.m_offset = Vector2.zero;
            if (this.m_handleContainerRect != null && RectTransformUtility.RectangleContainsScreenPoint(this.m_handleRect, eventData.pointerPressRaycast.screenPosition, eventData.enterEventCamera))
            {
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(this.m_handleRect, eventData.pointerPressRaycast.screenPosition, eventData.pressEventCamera, out Vector2 localMousePos))
                {
                    this.m_offset = localMousePos;
                }
            }
            else
            {
                this.UpdateDrag(eventData, eventData.pressEventCamera);
            }

            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.Pressed, true);
        }
        /// <summary>
        /// Clears Pressed for any button, without the MayDrag check that the press uses.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.Pressed, false);
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (this.MayDrag(eventData))
            {
                this.UpdateDrag(eventData, eventData.pressEventCamera);
            }
        }

        /// <summary>
        /// Arrow input changes the value only along the slider's own axis and only when there is no
        /// neighbour in that direction; otherwise normal navigation runs. Reversal flips the sign,
        /// e.g. Right on a RightToLeft slider lowers the value by one step. Inactive or
        /// non-interactable sliders always navigate.
        /// </summary>
        public override void OnMove(AxisEventData eventData)
        {
            if (!this.IsActive() || !this.IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }

            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (this.axis == Axis.Horizontal && this.FindSelectableOnLeft() == null)
                    {
                        this.Set(this.reverseValue ? (this.Value + this.m_stepSize) : (this.Value - this.m_stepSize));
                        return;
                    }
                    base.OnMove(eventData);
                    return;
                case MoveDirection.Up:
                    if (this.axis == Axis.Vertical && this.FindSelectableOnUp() == null)
                    {
                        this.Set(this.reverseValue ? (this.Value - this.m_stepSize) : (this.Value + this.m_stepSize));
                        return;
                    }
                    base.OnMove(eventData);
                    return;
                case MoveDirection.Right:
                    if (this.axis == Axis.Horizontal && this.FindSelectableOnRight() == null)
                    {
                        this.Set(this.reverseValue ? (this.Value - this.m_stepSize) : (this.Value + this.m_stepSize));
                        return;
                    }
                    base.OnMove(eventData);
                    return;
                case MoveDirection.Down:
                    if (this.axis == Axis.Vertical && this.FindSelectableOnDown() == null)
                    {
                        this.Set(this.reverseValue ? (this.Value + this.m_stepSize) : (this.Value - this.m_stepSize));
                        return;
                    }
                    base.OnMove(eventData);
                    return;
                default:
                    return;
            }
        }
        /// <summary>
        /// With automatic navigation this reports no neighbour along the slider's axis, which lets
        /// OnMove use those keys to change the value.
        /// </summary>
        public override Selectable FindSelectableOnLeft()
        {
            if (this.navigation.mode == UnityEngine.UI.Navigation.Mode.Automatic && this.axis == Axis.Horizontal)
            {
                return null;
            }
            return base.FindSelectableOnLeft();
        }
        public override Selectable FindSelectableOnRight()
        {
            if (this.navigation.mode == UnityEngine.UI.Navigation.Mode.Automatic && this.axis == Axis.Horizontal)
            {
                return null;
            }
            return base.FindSelectableOnRight();
        }
        public override Selectable FindSelectableOnUp()
        {
            if (this.navigation.mode == UnityEngine.UI.Navigation.Mode.Automatic && this.axis == Axis.Vertical)
            {
                return null;
            }
            return base.FindSelectableOnUp();
        }
        public override Selectable FindSelectableOnDown()
        {
            if (this.navigation.mode == UnityEngine.UI.Navigation.Mode.Automatic && this.axis == Axis.Vertical)
            {
                return null;
            }
            return base.FindSelectableOnDown();
        }
        /// <summary>
        /// Turns off the drag threshold, so dragging starts with the first pointer movement.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }

        /// <summary>
        /// When includeRectLayouts is true it also flips this rect's layout: the axes are swapped
        /// when the axis changes, then the layout is mirrored on the new axis when the reversal
        /// changes. The method does not redraw.
        /// </summary>
        public void SetDirection(Direction direction, bool includeRectLayouts)
        {
            Axis oldAxis = this.axis;
            bool oldReverse = this.reverseValue;
            m_direction = direction;
            if (!includeRectLayouts)
            {
                return;
            }
            if (this.axis != oldAxis)
            {
                RectTransformUtility.FlipLayoutAxes(this.transform as RectTransform, true, true);
            }
            if (this.reverseValue != oldReverse)
            {
                RectTransformUtility.FlipLayoutOnAxis(this.transform as RectTransform, (int)this.axis, true, true);
            }
        }
        /// <summary>
        /// Fires when a drag is released over this slider, while OnEndDrag fires for a drag that
        /// started here.
        /// </summary>
        public void OnDrop(PointerEventData eventData)
        {
            OnHandleUp?.Invoke();
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            OnEndDragEvent?.Invoke();
            OnHandleUp?.Invoke();
        }
        /// <summary>
        /// Hover is reported only as the Hightlight flag; base is not called, so Selectable's own
        /// pointer-enter handling does not run.
        /// </summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.Hightlight, true);
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.Hightlight, false);
        }

        /// <summary>
        /// Flag values at bits 20 and 21, cast to UIEventMask when dispatched.
        /// </summary>
        private enum AdditionalUIState
        {
            Pressed = 1 << 20,
            Hightlight = 1 << 21
        }

        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }
        /// <summary>
        /// The values also serve as Vector2 component indices through the (int) casts: Horizontal 0
        /// for x, Vertical 1 for y.
        /// </summary>
        private enum Axis
        {
            Horizontal,
            Vertical
        }
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }
    }
}
