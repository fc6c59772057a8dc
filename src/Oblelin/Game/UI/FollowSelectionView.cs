/*
 * Keeps this RectTransform over the selected button of a selection group, shifted by m_offset.
 * Selection events from the group move it with a DOTween tween. Enable, layout completion and the
 * rect, hierarchy, parent and animation callbacks all go through Refresh, which jumps straight to
 * the current selection. Only one tween is held in m_current, and each move kills it first.
 */
using Oblelin.Engine.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI {
  public class FollowSelectionView : UIBehaviour, ICanvasElement {
    [SerializeField]
    private OblelinSelectionGroup m_selectionGroup;
    [SerializeField]
    private TweenParameter m_parameters;
    [SerializeField]
    private Vector2 m_offset;

    private RectTransform m_rectTransform;
    /// <summary>
    /// The tween now moving this view; it is replaced on every selection, so only one move runs at
    /// a time.
    /// </summary>
    private Tween m_current;

    protected override void OnEnable() {
      base.OnEnable();

      this.m_rectTransform = (RectTransform)this.transform;

      this.m_selectionGroup.OnSelect += this.OnSelect;

      if (this.m_selectionGroup.Selected != null) {
        this.OnSelect(this.m_selectionGroup.Selected, true);
      }

      // Queues this element for the canvas's next layout rebuild, so LayoutComplete moves the view
      // again once layout has placed the buttons.
      CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
    }

    protected override void OnDisable() {
      base.OnDisable();

      this.m_selectionGroup.OnSelect -= this.OnSelect;

      CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
    }

    protected override void OnRectTransformDimensionsChange() {
      base.OnRectTransformDimensionsChange();

      this.Refresh();
    }

    protected override void OnCanvasHierarchyChanged() {
      base.OnCanvasHierarchyChanged();

      this.Refresh();
    }

    protected override void OnTransformParentChanged() {
      base.OnTransformParentChanged();

      this.Refresh();
    }

    protected override void OnDidApplyAnimationProperties() {
      base.OnDidApplyAnimationProperties();

      this.Refresh();
    }

    /// <summary>
    /// Refresh always takes the instant path, so any of the callbacks above cancels a move in
    /// progress and jumps to its end point.
    /// </summary>
    private void Refresh() {
      if (this.m_selectionGroup.Selected != null) {
        this.OnSelect(this.m_selectionGroup.Selected, true);
      }
    }

    private void OnSelect(OblelinSelectionButton button, bool instant) {
      // Killing the old tween matters on the instant path too, or a running tween would keep
      // pulling the view toward the earlier target.
      this.m_current?.Kill();

      // The button's anchored position is copied as-is, so a button at (120, 0) with an offset of
      // (0, -30) puts this view at (120, -30) in its own anchor frame.
      var position = ((RectTransform)button.transform).anchoredPosition + this.m_offset;

      if (instant) {
        this.m_rectTransform.anchoredPosition = position;
        return;
      }

      this.m_current =
        this.m_rectTransform.DOAnchorPos(position, this.m_parameters.Duration).ApplyParameter(this.m_parameters);
    }

    /// <inheritdoc />
    public void Rebuild(CanvasUpdate executing) { }

    /// <inheritdoc />
    public void LayoutComplete() {
      this.Refresh();
    }

    /// <inheritdoc />
    public void GraphicUpdateComplete() { }

    /// <inheritdoc />
    Transform ICanvasElement.transform => this.transform;
  }
}
