/*
 * Singleton that keeps one pooled tooltip per caller-supplied context object. Every Show variant
 * goes through AddOrGetTooltip, which takes an instance from UIPool only when the context has
 * none. It then places the tooltip at a fixed point through UIPosition, at the cursor through
 * CursorTooltip, or against a RectTransform, and shows its IUIWidget if there is one. Hide removes
 * the context's entry and returns the instance to the pool. New tooltips go under the current
 * UIManager screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using I2.Loc;

namespace Oblelin.Game.UI
{
    public class UITooltipManager : MonoSingleton<UITooltipManager>
    {
        struct TooltipInstance
        {
            public Component Instance;
            public IUIWidget Widget;
        }

        public Transform TooltipParent
        {
            // Falls back to the serialized parent when no override is set, which includes the case
            // where the current screen becomes null.
            get => m_parentOverride != null ? m_parentOverride : m_inusedSimpleTooltipParent;
            set => m_parentOverride = value;
        }

        [SerializeField] Transform m_inusedSimpleTooltipParent;
        [SerializeField] Canvas m_canvas;
        [SerializeField] RectTransform m_canvasRectTransform;
        Transform m_parentOverride;

        /// <summary>
        /// An entry exists from the first Show for a context until Hide or HideInstant removes it,
        /// and that removal happens before any hide animation runs.
        /// </summary>
        Dictionary<object, TooltipInstance> m_tooltipHandles = new Dictionary<object, TooltipInstance>();

        public static void SetTooltipPosition(RectTransform targetUITransform, Vector2 tooltipPivot, Vector2 screenTargetPosition)
        {
            targetUITransform.pivot = tooltipPivot;
            UIUtility.SetUIElementPosition(targetUITransform, screenTargetPosition);
        }

        public static void SetTooltipPosition(RectTransform targetUITransform, UIUtility.UIOffsetType tooltipOffset, Vector2 tooltipPivot, RectTransform positionTarget, Vector2 extraPositionOffset)
        {
            UIUtility.SetUIElementPosition(targetUITransform, tooltipOffset, tooltipPivot, positionTarget, extraPositionOffset);
        }

        public static TComponent ShowStaticTooltip<TComponent>(object context, TComponent prefab, Vector3 position) where TComponent : Component
        {
            TooltipInstance handle = AddOrGetTooltip(context, prefab);

            // Added components stay on the instance, so this check avoids adding a second
            // UIPosition when the same context is shown again.
            if (!handle.Instance.TryGetComponent(out UIPosition uiTarget))
                uiTarget = handle.Instance.gameObject.AddComponent<UIPosition>();

            uiTarget.Setup(position);

            TComponent tooltip = (TComponent)handle.Instance;
            handle.Widget?.Show();

            return tooltip;
        }

        static TooltipInstance AddOrGetTooltip<TComponent>(object context, TComponent prefab) where TComponent : Component
        {
            UITooltipManager manager = Instance;

            // If the context already has a tooltip, the prefab is ignored and the existing
            // instance is returned; the casts in the Show methods throw if that instance is not a
            // TComponent. Only this branch reads TooltipParent, so a parent change affects new
            // tooltips only.
            if (!manager.m_tooltipHandles.TryGetValue(context, out TooltipInstance handle))
            {
                handle.Instance = UIPool.Instance.Get(prefab, manager.TooltipParent);
                handle.Widget = handle.Instance.GetComponent<IUIWidget>();
                manager.m_tooltipHandles.Add(context, handle);
            }

            return handle;
        }

        public static TComponent ShowCursorTooltip<TComponent>(object context, TComponent prefab) where TComponent : Component
        {
            TooltipInstance handle = AddOrGetTooltip(context, prefab);

            if (!handle.Instance.TryGetComponent<CursorTooltip>(out _))
                handle.Instance.gameObject.AddComponent<CursorTooltip>();

            handle.Widget?.Show();

            return (TComponent)handle.Instance;
        }

        public static TComponent Show<TComponent>(object context, TComponent prefab, RectTransform positionTarget, UIUtility.UIOffsetType offset, Vector2 pivot, Vector2 positionOffset = default) where TComponent : Component
        {
            TooltipInstance handle = AddOrGetTooltip(context, prefab);
            SetTooltipPosition((RectTransform)handle.Instance.transform, offset, pivot, positionTarget, positionOffset);
            handle.Widget?.Show();

            return (TComponent)handle.Instance;
        }

        /// <summary>
        /// Helper function. Create and hide a cursor message instantly.
        /// </summary>
        /// <typeparam name="TComponent">A UI widget that implements the ISetup interface with a LocalizedString object</typeparam>
        /// <param name="prefab"></param>
        /// <param name="message"></param>
        public static void ShowCursorMessage<TComponent>(TComponent prefab, LocalizedString message) where TComponent : Component
        {
            // The manager itself is the context, so any earlier cursor message is removed
            // instantly before the new one shows. The final Hide starts the normal hide right away
            // and returns the instance to the pool when that hide completes.
            Hide(Instance, true);

            ShowCursorTooltip(Instance, prefab)
                .ISetup(message);

            Hide(Instance);
        }

        public static bool Has(object context)
        {
            UITooltipManager manager = Instance;
            // Returns false when no manager instance exists.
            return manager != null && manager.m_tooltipHandles.ContainsKey(context);
        }

        public static void Hide(object context, bool instant = false)
        {
            if (Instance.m_tooltipHandles.TryGetValue(context, out TooltipInstance tooltip))
            {
                UITooltipManager manager = Instance;
                // The entry is removed before hiding, so a Show for the same context during the
                // hide animation takes a new pooled instance instead of the one being hidden.
                manager.m_tooltipHandles.Remove(context);

                if (tooltip.Widget != null)
                {
                    if (instant)
                    {
                        tooltip.Widget.HideInstant();
                        UIPool.Instance.Store(tooltip.Instance);
                    }
                    else
                        tooltip.Widget?.Hide()
                                        .UnityContinueWith(() => UIPool.Instance.Store(tooltip.Instance));
                }
                else
                    UIPool.Instance.Store(tooltip.Instance);
            }
        }

        public void HideInstant(object context)
        {
            if (m_tooltipHandles.TryGetValue(context, out TooltipInstance tooltip))
            {
                m_tooltipHandles.Remove(context);
                tooltip.Widget?.HideInstant();
                UIPool.Instance.Store(tooltip.Instance);
            }
        }

        System.Collections.IEnumerator Start()
        {
            yield return new WaitUntil(() => UIManager.Instance != null);
            // The coroutine waits until UIManager exists, because subscribing any earlier would
            // dereference null.
            UIManager.Instance.CurrentScreenChanged += OnCurrentScreenChanged;
        }

        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();

            if (UIManager.Instance != null)
                UIManager.Instance.CurrentScreenChanged -= OnCurrentScreenChanged;
        }

        void OnCurrentScreenChanged(UIScreen screen)
        {
            TooltipParent = screen != null ? screen.transform : null;
        }
    }
}
