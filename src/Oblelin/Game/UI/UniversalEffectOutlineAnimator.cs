/*
 * Copies an outline effect's progress and smoothness from animatable fields to the Graphic's
 * rendering material whenever the animation system applies new values, in edit mode too.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI {
  [ExecuteAlways]
  [RequireComponent(typeof(Graphic))]
  public class UniversalEffectOutlineAnimator : UIBehaviour {
    private static readonly int PROGRESS_ID = Shader.PropertyToID("_Progress");
    private static readonly int SMOOTHNESS_ID = Shader.PropertyToID("_Smoothness");

    [HideInInspector]
    [SerializeField]
    private Graphic m_target;
    [SerializeField]
    [Range(0, 1)]
    private float m_progress;
    [SerializeField]
    [Min(0)]
    private float m_smoothness;

    /// <inheritdoc />
    protected override void OnDidApplyAnimationProperties() {
      base.OnDidApplyAnimationProperties();

      // The hidden target is fetched from the required Graphic on first use.
      if (this.m_target == null) this.m_target = this.GetComponent<Graphic>();
      var material = this.m_target.materialForRendering;
      material.SetFloat(PROGRESS_ID, this.m_progress);
      material.SetFloat(SMOOTHNESS_ID, this.m_smoothness);
    }
  }
}
