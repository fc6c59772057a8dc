/*
 * Drives a sweeping-highlight shader from serialized fields that animation clips can keyframe.
 * Each time the animation system applies values, all seven settings are copied onto the Graphic's
 * rendering material through cached property IDs. ExecuteAlways makes this work in edit mode too.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI {
  [ExecuteAlways]
  [RequireComponent(typeof(Graphic))]
  public class SweepLightAnimator : UIBehaviour {
    /// <summary>
    /// Resolved once for the type; the setters that take an int ID skip the name lookup on every
    /// call.
    /// </summary>
    private static readonly int HIGHLIGHTTILING_ID = Shader.PropertyToID("_HighlightTiling");
    private static readonly int HIGHLIGHTROTATION_ID = Shader.PropertyToID("_HighlightRotation");
    private static readonly int HIGHLIGHTPOS_ID = Shader.PropertyToID("_HighlightPos");
    private static readonly int HIGHLIGHTWIDTH_ID = Shader.PropertyToID("_HighlightWidth");
    private static readonly int HIGHLIGHTSMOOTHNESS_ID = Shader.PropertyToID("_HighlightSmoothness");
    private static readonly int HIGHLIGHTCOLOR_ID = Shader.PropertyToID("_HighlightColor");
    private static readonly int HIGHLIGHTINTENSITY_ID = Shader.PropertyToID("_HighlightIntensity");

    [SerializeField]
    [HideInInspector]
    private Graphic m_target;
    /// <summary>
    /// Defaults to a scale of one and no offset, stored as xy scale and zw offset.
    /// </summary>
    [SerializeField]
    private Vector4 m_highlightTiling = new Vector4(1, 1, 0, 0);
    [SerializeField]
    private float m_highlightRotation;
    [SerializeField]
    private float m_highlightPos;
    [SerializeField]
    [Min(0)]
    private float m_highlightWidth;
    [SerializeField]
    [Min(0)]
    private float m_highlightSmoothness;
    [SerializeField]
    private Color m_highlightColor = Color.white;
    /// <summary>
    /// Range, like Min above, limits only the inspector field; the value is sent to the shader
    /// without clamping.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    private float m_highlightIntensity = 1;

    /// <inheritdoc />
    protected override void OnDidApplyAnimationProperties() {
      base.OnDidApplyAnimationProperties();

      // The hidden target is fetched from the required Graphic on first use.
      if (this.m_target == null) this.m_target = this.GetComponent<Graphic>();
      var material = this.m_target.materialForRendering;
      material.SetVector(HIGHLIGHTTILING_ID, this.m_highlightTiling);
      material.SetFloat(HIGHLIGHTROTATION_ID, this.m_highlightRotation);
      material.SetFloat(HIGHLIGHTPOS_ID, this.m_highlightPos);
      material.SetFloat(HIGHLIGHTWIDTH_ID, this.m_highlightWidth);
      material.SetFloat(HIGHLIGHTSMOOTHNESS_ID, this.m_highlightSmoothness);
      material.SetColor(HIGHLIGHTCOLOR_ID, this.m_highlightColor);
      material.SetFloat(HIGHLIGHTINTENSITY_ID, this.m_highlightIntensity);
    }
  }
}
