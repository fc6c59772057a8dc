/*
 * Exposes hologram shader settings as serialized fields that an animation clip can keyframe. Each
 * time the animation system applies new values, it copies all six settings onto the Graphic's
 * rendering material. Shader property IDs are looked up once in static fields, so each copy skips
 * name lookups. ExecuteAlways lets this run during edit-mode preview as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI {
  [ExecuteAlways]
  [RequireComponent(typeof(Graphic))]
  public class HologramAnimator : UIBehaviour {
    private static readonly int HOLOROTATION_ID = Shader.PropertyToID("_HoloRotation");
    private static readonly int HOLORANGE_ID = Shader.PropertyToID("_HoloRange");
    private static readonly int HOLOPOS_ID = Shader.PropertyToID("_HoloPos");
    private static readonly int HOLOTILING_ID = Shader.PropertyToID("_HoloTiling");
    private static readonly int HOLOSPEED_ID = Shader.PropertyToID("_HoloSpeed");
    private static readonly int FLASHINTENSITY_ID = Shader.PropertyToID("_FlashIntensity");

    /// <summary>
    /// Hidden from the inspector and fetched from the required Graphic the first time values are
    /// applied.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Graphic m_target;
    [SerializeField]
    private float m_holoRotation;
    [SerializeField]
    [Min(0.1f)]
    private float m_holoRange = 1.0f;
    [SerializeField]
    private float m_holoPos;
    [SerializeField]
    private Vector4 m_holoTiling = new Vector4(1, 1, 0, 0);
    [SerializeField]
    private Vector2 m_holoSpeed = new Vector2(0, 0);
    [SerializeField]
    [Min(0)]
    private float m_flashIntensity;

    /// <inheritdoc />
    protected override void OnDidApplyAnimationProperties() {
      base.OnDidApplyAnimationProperties();

      if (this.m_target == null) this.m_target = this.GetComponent<Graphic>();
      // materialForRendering is the material after any material modifiers on the Graphic, so the
      // values reach the material that is actually drawn.
      var material = this.m_target.materialForRendering;
      material.SetVector(HOLOTILING_ID, this.m_holoTiling);
      material.SetVector(HOLOSPEED_ID, this.m_holoSpeed);
      material.SetFloat(HOLOROTATION_ID, this.m_holoRotation);
      material.SetFloat(HOLORANGE_ID, this.m_holoRange);
      material.SetFloat(HOLOPOS_ID, this.m_holoPos);
      material.SetFloat(FLASHINTENSITY_ID, this.m_flashIntensity);
    }
  }
}
