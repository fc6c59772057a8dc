/*
 * Gives the Graphic its own copy of a template material. Whenever the animation system applies new
 * values to the serialized fields, it feeds that copy the blur, edge glow, box blur, scan line and
 * particle settings. Awake makes the copy and assigns it, and OnDestroy releases it.
 * TryFreshCurrentMaterial destroys any earlier copy before making a new one, so the component owns
 * at most one copy. The copy is not serialized, so it is rebuilt on demand if it is missing when
 * values arrive.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI {
  [ExecuteAlways]
  [RequireComponent(typeof(Graphic))]
  public class SwitchCharacterEffectAnimator : UIBehaviour {
    private static readonly int BLURRANGE_ID = Shader.PropertyToID("_BlurRange");
    private static readonly int INNERGRADIENTSTEP_ID = Shader.PropertyToID("_InnerGradientStep");
    private static readonly int INNERGRADIENTSTEPRANGE_ID = Shader.PropertyToID("_InnerGradientStepRange");
    private static readonly int EDGEGLOWSTEP_ID = Shader.PropertyToID("_EdgeGlowStep");
    private static readonly int EDGEGLOWSTEPRANGE_ID = Shader.PropertyToID("_EdgeGlowStepRange");
    private static readonly int EDGEGLOWSTEPINTENSITY_ID = Shader.PropertyToID("_EdgeGlowIntensity");
    private static readonly int EDGECOLOR_ID = Shader.PropertyToID("_EdgeColor");
    private static readonly int BOXBLURRANGE_ID = Shader.PropertyToID("_BlurRangeBox");
    private static readonly int BOXBLURCOLOR_ID = Shader.PropertyToID("_BoxBlurColor");
    private static readonly int BOXBLURINTENSITY_ID = Shader.PropertyToID("_BoxBlurIntensity");
    private static readonly int SCANLINEAMOUNT_ID = Shader.PropertyToID("_ScanLineAmount");
    private static readonly int PARTICLEINTENSITY_ID = Shader.PropertyToID("_ParticleIntensity");
    /// <summary>
    /// Stored as texture scale in xy and offset in zw, matching the default (1, 1, 0, 0) below.
    /// </summary>
    private static readonly int PARTICLETRANSFORM_ID = Shader.PropertyToID("_ParticleMap_ST");

    [HideInInspector]
    [SerializeField]
    private Graphic m_target;
    [Range(0, 1)]
    [SerializeField]
    private float m_innerGradientStep;
    [Range(0, 1)]
    [SerializeField]
    private float m_innerGradientStepRange;
    [Range(0, 1)]
    [SerializeField]
    private float m_edgeGlowStep;
    [Range(0, 1)]
    [SerializeField]
    private float m_edgeGlowStepRange;
    [SerializeField]
    private float m_blurRange = 0.15f;
    [Min(0)]
    [SerializeField]
    private float m_edgeGlowIntensity = 1;
    [SerializeField]
    private Color m_edgeColor = Color.blue;

    [Min(0)]
    [SerializeField]
    private float m_blurRangeBox = 0.06f;
    [SerializeField]
    private Color m_boxBlurColor = Color.blue;
    [Range(0, 1)]
    [SerializeField]
    private float m_boxBlurIntensity = 1;

    [Min(0)]
    [SerializeField]
    private float m_scanLineAmount = 130;
    [Range(0, 1)]
    [SerializeField]
    private float m_particleIntensity = 1;
    [SerializeField]
    private Vector4 m_particleTransform = new Vector4(1, 1, 0, 0);

    /// <summary>
    /// Sets the _ENABLE_TRANSITION_EFFECT shader keyword rather than a property, which selects a
    /// shader variant on the copied material.
    /// </summary>
    [SerializeField]
    private bool m_enableTransitionEffect;

    /// <summary>
    /// The template asset; it is only instantiated and never edited.
    /// </summary>
    [SerializeField]
    private Material m_originMaterial;
    /// <summary>
    /// The runtime copy this component owns; it is left out of serialization so the scene never
    /// saves a reference to a temporary material.
    /// </summary>
    [System.NonSerialized]
    private Material m_material;

    /// <inheritdoc />
    protected override void OnDidApplyAnimationProperties() {
      base.OnDidApplyAnimationProperties();

      // Nothing is applied without a target, and the target is assigned only in Awake.
      if (this.m_target != null) {
        // Rebuilds the copy if the field is empty, as after a domain reload; with no template, the
        // whole update is skipped.
        if (this.m_material == null) {
          if (!this.TryFreshCurrentMaterial()) {
            return;
          }
        }

        var material = this.m_material;
        material.SetFloat(BLURRANGE_ID, this.m_blurRange);
        material.SetFloat(INNERGRADIENTSTEP_ID, this.m_innerGradientStep);
        material.SetFloat(INNERGRADIENTSTEPRANGE_ID, this.m_innerGradientStepRange);
        material.SetFloat(EDGEGLOWSTEP_ID, this.m_edgeGlowStep);
        material.SetFloat(EDGEGLOWSTEPRANGE_ID, this.m_edgeGlowStepRange);
        material.SetFloat(EDGEGLOWSTEPINTENSITY_ID, this.m_edgeGlowIntensity);
        material.SetColor(EDGECOLOR_ID, this.m_edgeColor);

        material.SetFloat(BOXBLURRANGE_ID, this.m_blurRangeBox);
        material.SetColor(BOXBLURCOLOR_ID, this.m_boxBlurColor);
        material.SetFloat(BOXBLURINTENSITY_ID, this.m_boxBlurIntensity);

        material.SetFloat(SCANLINEAMOUNT_ID, this.m_scanLineAmount);
        material.SetFloat(PARTICLEINTENSITY_ID, this.m_particleIntensity);
        material.SetVector(PARTICLETRANSFORM_ID, this.m_particleTransform);

        if (m_enableTransitionEffect) {
          material.EnableKeyword("_ENABLE_TRANSITION_EFFECT");
        }
        else {
          material.DisableKeyword("_ENABLE_TRANSITION_EFFECT");
        }
      }
    }

    /// <summary>
    /// ExecuteAlways makes Awake run in edit mode too, so the copy also exists while editing.
    /// </summary>
    protected override void Awake() {
      this.m_target = base.GetComponent<Graphic>();
      this.TryFreshCurrentMaterial();
    }

    protected override void OnDestroy() {
      this.DestroyCurrentMaterial();
    }

    private bool TryFreshCurrentMaterial() {
      // Dropping the old copy first keeps repeated calls from piling up material instances.
      this.DestroyCurrentMaterial();

      if (this.m_originMaterial != null) {
        this.m_material = Instantiate(this.m_originMaterial);

        if (this.m_target != null) {
          // Assigning the copy to Graphic.material makes it the base material; changes to it leave
          // the template asset untouched.
          this.m_target.material = this.m_material;
        }

        return true;
      }

      return false;
    }

    private void DestroyCurrentMaterial() {
      if (this.m_material != null) {
        var material = this.m_material;
        // The field is cleared before the destroy, so nothing reads the destroyed material through
        // it.
        this.m_material = null;

        // With null, the Graphic falls back to its default material instead of holding the
        // destroyed copy.
        this.m_target.material = null;

        // Destroy is deferred and not allowed in edit mode, which needs DestroyImmediate.
        if (Application.isPlaying) {
          Destroy(material);
        }
        else {
          DestroyImmediate(material);
        }
      }
    }
  }
}
