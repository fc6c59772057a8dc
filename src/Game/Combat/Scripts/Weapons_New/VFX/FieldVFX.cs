/*
 * Simplest field effect: Enable writes the radius into the graph's Size float when that float is
 * exposed and plays the graph, and StopAndRelease stops emission and releases after the base
 * delay.
 */
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX {
  public class FieldVFX : BaseFieldVFX {
    private static readonly int RADIUS_SIZE = Shader.PropertyToID("Size");

    public override void Enable(float radius) {
      if (m_visualEffect.HasFloat(RADIUS_SIZE)) {
        m_visualEffect.SetFloat(RADIUS_SIZE, radius);
      }

      m_visualEffect.Play();
    }

    public override void StopAndRelease() {
      m_visualEffect.Stop();
      StartCoroutine(ReleaseWithDelay());
    }
  }
}
