/*
 * Moves a shader-drawn tab highlight and sweep light on this Graphic to the selected button of a
 * selection group. Tab length, tab position and sweep light position are kept in pixels. They are
 * either set at once or tweened together in one DOTween sequence. UpdateMaterial then divides them
 * by this rect's width, so the shader gets values relative to that width. Selection events
 * animate, while the enable, hierarchy, animation and size callbacks jump to the current selection
 * through UpdateState.
 */
using System.Collections;
using Oblelin.Engine.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI {
  [DefaultExecutionOrder(10)]
  [RequireComponent(typeof(Graphic))]
  public class TabSweepLightSelectionView : UIBehaviour {
    private static readonly int COLOR_ID = Shader.PropertyToID("_Color");
    private static readonly int SCALE_ID = Shader.PropertyToID("_TabScale");
    private static readonly int OFFSET_ID = Shader.PropertyToID("_Offset");
    private static readonly int TABLENGTH_ID = Shader.PropertyToID("_TabLength");
    private static readonly int SWEEPLIGHTPOS_ID = Shader.PropertyToID("_SweepLightPos");
    private static readonly int SWEEPLIGHTWIDTH_ID = Shader.PropertyToID("_SweepLightWidth");
    private static readonly int SWEEPLIGHTCOLOR_ID = Shader.PropertyToID("_SweepLightColor");
    private static readonly int SWEEPLIGHTSMOOTHNESS_ID = Shader.PropertyToID("_SweepLightSmoothness");
    private static readonly int EDGESMOOTHNESS_ID = Shader.PropertyToID("_EdgeSmoothness");

    /// <summary>
    /// Must be assigned in the inspector; UpdateMaterial uses it without fetching it.
    /// </summary>
    [SerializeField]
    private Graphic m_target;
    [SerializeField]
    private Color m_color = Color.white;

    [SerializeField]
    private OblelinSelectionGroup m_selectionGroup;
    /// <summary>
    /// Width in pixels from which UpdateMaterial derives _TabScale, as this value divided by the
    /// rect width.
    /// </summary>
    [SerializeField]
    private float m_slopeWidth = 20;
    [Tooltip("Non smooth part width in pixels")]
    [SerializeField]
    private float m_sweepLightWidth;
    [Tooltip("Edge smoothness in pixels")]
    [SerializeField]
    private float m_edgeSmoothness;
    [SerializeField]
    private float m_sweepLightSmoothness;
    [SerializeField]
    private bool m_overrideTabScale;
    [SerializeField]
    private float m_tabScale = 1;
    [SerializeField]
    private Color m_sweepLightColor = Color.white;

    [SerializeField]
    private TweenParameter m_tabPosParameter;
    [SerializeField]
    private TweenParameter m_tabWidthParameter;
    [SerializeField]
    private TweenParameter m_sweepLightPosParameter;
    /// <summary>
    /// This rect's width in pixels, read at the start of each PlayToCurrent; every material value
    /// is divided by it.
    /// </summary>
    private float m_rectWidth = 1;

    private Tween m_currentTween;
    /// <summary>
    /// Current values in pixels, read and written by the tween getters and setters.
    /// </summary>
    private float m_tabLength;
    private float m_tabPos;
    private float m_sweepLightPos;

    protected override void OnEnable() {
      base.OnEnable();

      this.m_selectionGroup.OnSelect += this.PlayToCurrent;

      //Invoke delay update to fix the layout problem.
      StartCoroutine(DelayUpdate());
    }

    private IEnumerator DelayUpdate() {
      yield return null;
      this.UpdateState();
    }

    /// <inheritdoc />
    protected override void OnCanvasHierarchyChanged() {
      base.OnCanvasHierarchyChanged();

      this.UpdateState();
    }

    /// <inheritdoc />
    protected override void OnDidApplyAnimationProperties() {
      base.OnDidApplyAnimationProperties();

      this.UpdateState();
    }

    /// <inheritdoc />
    protected override void OnRectTransformDimensionsChange() {
      base.OnRectTransformDimensionsChange();

      this.UpdateState();
    }

    protected override void OnDisable() {
      base.OnDisable();

      this.m_selectionGroup.OnSelect -= this.PlayToCurrent;
    }

    /// <summary>
    /// Always takes the instant path, so these callbacks cancel a running sequence and jump to its
    /// end state.
    /// </summary>
    private void UpdateState() {
      if (this.m_selectionGroup.Selected != null) {
        this.PlayToCurrent(this.m_selectionGroup.Selected, true);
      }
    }

    private void PlayToCurrent(OblelinSelectionButton button, bool instant) {
      // The width is read once per call, so a running sequence keeps the width from its start; a
      // later size change jumps through UpdateState with the new width.
      this.m_rectWidth = ((RectTransform)this.transform).rect.width;

      this.m_currentTween?.Kill();

      var rect = (RectTransform)button.transform;

      if (instant) {
        this.m_tabLength = rect.rect.width;
        this.m_tabPos = rect.anchoredPosition.x;
        // The instant path also puts the sweep light at the tab's x position, the same end state
        // the sequence reaches.
        this.m_sweepLightPos = rect.anchoredPosition.x;

        this.UpdateMaterial();
      }
      else {
        this.m_currentTween = this.BuildTween(rect);
      }
    }

    private Tween BuildTween(RectTransform selectedRect) {
      // Append plus two Joins start all three tweens together, each with its own TweenParameter;
      // the sequence lasts as long as the longest of them. OnUpdate sends the in-between values to
      // the material on each step. The true passed to SetUpdate makes the sequence ignore
      // Time.timeScale, so the tab still moves while time is paused or slowed.
      return DOTween
             .Sequence()
             .Append
              (
                DOTween
                  .To(() => this.m_tabLength, v => this.m_tabLength = v, selectedRect.rect.width,
                      this.m_tabWidthParameter.Duration)
                  .ApplyParameter(this.m_tabWidthParameter)
              )
             .Join
              (
                DOTween
                  .To(() => this.m_tabPos, v => this.m_tabPos = v, selectedRect.anchoredPosition.x,
                      this.m_tabPosParameter.Duration)
                  .ApplyParameter(this.m_tabPosParameter)
              )
             .Join
              (
                DOTween
                  .To(() => this.m_sweepLightPos, v => this.m_sweepLightPos = v, selectedRect.anchoredPosition.x,
                      this.m_sweepLightPosParameter.Duration)
                  .ApplyParameter(this.m_sweepLightPosParameter)
              )
             .OnUpdate(this.UpdateMaterial)
             .SetUpdate(UpdateType.Normal, true)
             .Play();
    }

    private void UpdateMaterial() {
      var material = this.m_target.materialForRendering;
      // With m_slopeWidth 20 in a 400-pixel rect, scale is 0.05. A 100-pixel tab with tab scale 1
      // then gives a tab length of 100 / 0.05 / 2 / 400 = 2.5, and a tab position of 50 gives an
      // offset of -0.125.
      var scale = this.m_slopeWidth / this.m_rectWidth;
      // Without the override flag, m_tabScale is ignored and 1 is used.
      var tabScale = this.m_overrideTabScale ? this.m_tabScale : 1;
      // The pixel fields for edge smoothness, sweep light width and sweep light smoothness are
      // converted the same way, by dividing by the rect width.
      material.SetFloat(EDGESMOOTHNESS_ID, this.m_edgeSmoothness / this.m_rectWidth);
      material.SetFloat(SCALE_ID, scale * tabScale);
      material.SetFloat(TABLENGTH_ID, this.m_tabLength / scale / 2 / this.m_rectWidth * tabScale);
      material.SetFloat(OFFSET_ID, -this.m_tabPos / this.m_rectWidth);
      material.SetFloat(SWEEPLIGHTPOS_ID, this.m_sweepLightPos / this.m_rectWidth);
      material.SetFloat(SWEEPLIGHTWIDTH_ID, this.m_sweepLightWidth / this.m_rectWidth);
      material.SetVector(SWEEPLIGHTCOLOR_ID, this.m_sweepLightColor);
      material.SetVector(COLOR_ID, this.m_color);
      material.SetFloat(SWEEPLIGHTSMOOTHNESS_ID, this.m_sweepLightSmoothness / this.m_rectWidth);
    }
  }
}
