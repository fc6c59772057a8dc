/*
 * Draws a two-point LineRenderer beam while enabled. Enable starts a per-frame coroutine that
 * stretches the line to the distance between StartPosition and EndPosition and scales its width
 * over time. Disable ends the loop on its next frame and hides the renderer.
 */
using System.Collections;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.VFX {
  public class LaserVFX : MonoBehaviour {
    [SerializeField] private LineRenderer m_lineRenderer;

    [SerializeField]
    private AnimationCurve m_widthCurve = AnimationCurve.Constant(0.0f, 1.0f, 1.0f);

    [SerializeField]
    private AnimationCurve m_widthMultiplierCurve = AnimationCurve.Constant(0.0f, 1.0f, 1.0f);

    private bool m_enabled;
    
    public Vector3 StartPosition { get; set; }
    public Vector3 EndPosition { get; set; }

    public void Enable() {
      m_enabled = true;
      StartCoroutine(Play());
    }

    public void Disable() => m_enabled = false;

    private IEnumerator Play() {
      m_lineRenderer.SetPosition(0, Vector3.zero);
      m_lineRenderer.SetPosition(1, Vector3.zero);
      m_lineRenderer.widthCurve = m_widthCurve;

      float duration = 0.0f;
      m_lineRenderer.enabled = true;
      while (m_enabled) {
        duration += Time.deltaTime;
        
        Vector3 diff = EndPosition - StartPosition;
        float length = diff.magnitude;
        // Only the length is used: e.g. Start (0,0,0) and End (3,4,0) give a second point of
        // (0,0,5), so with local-space points the beam's direction comes from this transform's
        // rotation.
        Vector3 localOffset = Vector3.forward * length;

        m_lineRenderer.SetPosition(0, Vector3.zero);
        m_lineRenderer.SetPosition(1, localOffset);
        m_lineRenderer.widthMultiplier = m_widthMultiplierCurve.Evaluate(duration);
        yield return null;
      }

      m_lineRenderer.enabled = false;
    }
  }
}
