/*
 * Field effect with a looping graph and a separate end graph. Enable sizes and shows the loop, and
 * StopAndRelease swaps it for the end graph at the same size before the delayed release.
 */
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX {
  public class DistortionFieldVFX : BaseFieldVFX {
    private static readonly int RADIUS_SIZE = Shader.PropertyToID("Size");
    
    [SerializeField] private VisualEffect m_visualEffectEnd;

    /// <summary>
    /// Kept so the end graph matches the loop's size; on a fresh instance it stays 0 until Enable
    /// runs.
    /// </summary>
    private float m_radius;

    public override void Enable(float radius) {
      m_radius = radius;

      m_visualEffect.gameObject.SetActive(true);
      m_visualEffectEnd.gameObject.SetActive(false);

      if (m_visualEffect.HasFloat(RADIUS_SIZE)) {
        m_visualEffect.SetFloat(RADIUS_SIZE, m_radius);
      }
      
      m_visualEffect.Play();
    }

    public override void StopAndRelease() {
      m_visualEffect.Stop();
      m_visualEffect.gameObject.SetActive(false);
      
      m_visualEffectEnd.gameObject.SetActive(true);
      
      if (m_visualEffectEnd.HasFloat(RADIUS_SIZE)) {
        m_visualEffectEnd.SetFloat(RADIUS_SIZE, m_radius);
      }

      m_visualEffectEnd.Play();

      StartCoroutine(ReleaseWithDelay());
    }
  }
}
