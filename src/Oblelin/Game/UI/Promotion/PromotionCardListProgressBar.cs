/*
 * Drives a vertical promotion progress bar. Setup turns a completed count and a total count into a
 * normalized value. OnValueChanged passes that value to the filler and moves the portrait node to
 * the matching height inside the filler's rect, either snapping there or tweening. The portrait
 * texture is read from GameData each time the bar is enabled.
 */
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Promotion {
  public class PromotionCardListProgressBar : FloatBehaviour {
    [Header("other")]
    [Header("progress bar")]
    [SerializeField] private int m_nodeCount;

    [Header("fill option (offset is normalized for 1 node)")]
    [SerializeField] private Image m_barFillIamge;
    [SerializeField] private UIFiller m_progressFiller;

    [Header("portrait")]
    [SerializeField] private bool m_reverseMove = false;
    [SerializeField] private RectTransform m_moveNodeTransform;
    [SerializeField] private TweenParameter m_portraitTweenParameter;

    [Header("portrait")]
    [SerializeField] private RawImage m_playerPortrait;

    public void Setup(int completedPromotionCount, int totalPromotionCount, bool instant) {
      this.m_nodeCount = totalPromotionCount;
      // Counts are shifted so the first promotion sits at 0 and the last at 1. For example, 3 of 5
      // gives 2/4 = 0.5, 0 of 5 gives 0, and a total of 1 uses a divisor of 1.
      this.ChangeValue((Mathf.Max(completedPromotionCount - 1, 0) / (float)Mathf.Max(totalPromotionCount - 1, 1)), instant);
    }

    private void OnEnable() {
      m_playerPortrait.texture = Singleton<GameData>.Instance.PlayerPortrait;
    }

    private void OnRectTransformDimensionsChange() {
      // The node's target position is computed from the filler's rect, so a resize re-applies the
      // last value instantly.
      if(Previous.HasValue) {
        this.OnValueChanged(Previous.Value, true, AnimationFactory.None, CancellationToken.None);
      }
    }

    protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken) {
      var actualNormalizedValue = (value);
      m_progressFiller.ChangeValue(actualNormalizedValue, instant);

      // Only the node's position is flipped when reversed, because the filler already got the raw
      // value. For example, 0.25 puts the node at a normalized height of 0.75.
      actualNormalizedValue = (m_reverseMove) ? (1f - value) : value;

      var localPosOffset = Vector2.zero;
      
      localPosOffset.y = Mathf.Clamp01(actualNormalizedValue);

      var targetMoveNodeLocalPos = UIUtility.GetLocalOffsetPostion(m_progressFiller.transform as RectTransform, localPosOffset);

      if(instant) {
        targetMoveNodeLocalPos.x = m_moveNodeTransform.localPosition.x;
        m_moveNodeTransform.localPosition = targetMoveNodeLocalPos;
      } else {
        // Stops any running tween on the node so a new move does not fight an unfinished one. The
        // current x is kept, so the node only moves vertically.
        m_moveNodeTransform.DOKill();

        targetMoveNodeLocalPos.x = m_moveNodeTransform.localPosition.x;
        m_portraitTweenParameter.ApplyTo(
          m_moveNodeTransform.DOLocalMove(targetMoveNodeLocalPos, 
          m_portraitTweenParameter.Duration));
      }
    }
  }
}
