/*
 * Copies tab color, offset, tab length and sweep light settings to the Graphic's rendering
 * material each time the animation system applies new values to these fields. It runs in play mode
 * and edit mode alike and sends the values exactly as keyed, with no pixel conversion. Compiler
 * warning CS0414, for private fields that are assigned but never read, is switched off below.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable CS0414
namespace Oblelin.Game.UI {
  [ExecuteAlways]
  [RequireComponent(typeof(Graphic))]
  public class TabSweepLightAnimator : UIBehaviour {
    private static readonly int COLOR_ID = Shader.PropertyToID("_Color");
    private static readonly int OFFSET_ID = Shader.PropertyToID("_Offset");
    private static readonly int TABLENGTH_ID = Shader.PropertyToID("_TabLength");
    private static readonly int SWEEPLIGHTPOS_ID = Shader.PropertyToID("_SweepLightPos");
    private static readonly int SWEEPLIGHTWIDTH_ID = Shader.PropertyToID("_SweepLightWidth");
    private static readonly int SWEEPLIGHTCOLOR_ID = Shader.PropertyToID("_SweepLightColor");

    [SerializeField]
    private Color m_color = Color.white;
    [SerializeField]
    private Color m_sweepLightColor = Color.white;
    [SerializeField]
    [HideInInspector]
    private Graphic m_target;

    [SerializeField]
    private float m_offset;
    /// <summary>
    /// Min limits only the inspector field; animated values reach the shader unchanged.
    /// </summary>
    [SerializeField]
    [Min(0)]
    private float m_tabLength;
    [SerializeField]
    private float m_sweepLightPos;
    [SerializeField]
    [Min(0)]
    private float m_sweepLightWidth;

    /// <inheritdoc />
    protected override void OnDidApplyAnimationProperties() {
      base.OnDidApplyAnimationProperties();

      // The hidden target is fetched from the required Graphic on first use.
      if (this.m_target == null) this.m_target = this.GetComponent<Graphic>();
      var material = this.m_target.materialForRendering;

      material.SetColor(COLOR_ID, this.m_color);
      material.SetFloat(OFFSET_ID, this.m_offset);
      material.SetFloat(TABLENGTH_ID, this.m_tabLength);
      material.SetFloat(SWEEPLIGHTPOS_ID, this.m_sweepLightPos);
      material.SetFloat(SWEEPLIGHTWIDTH_ID, this.m_sweepLightWidth);
      material.SetColor(SWEEPLIGHTCOLOR_ID, this.m_sweepLightColor);
    }
  }
}
