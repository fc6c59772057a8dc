/*
 * Sends the UV bounding box of the Image's sprite to the shader as _UVEdge, packed as (xMin, xMax,
 * yMin, yMax). It works this out again each time the Graphic marks its vertices dirty, for example
 * after a sprite change. Outside play mode it sends (0, 1) instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI {
  [ExecuteAlways]
  [RequireComponent(typeof(Graphic))]
  public class LoadingWeaponIconAnimator : UIBehaviour {
    [SerializeField]
    [HideInInspector]
    private Graphic m_target;

    /// <inheritdoc />
    protected override void OnEnable() {
      this.m_target = base.GetComponent<Graphic>();

      this.RecalculateUV();

      // Registered after the first pass; OnDisable removes it, so a disabled component stops
      // reacting to vertex changes.
      this.m_target.RegisterDirtyVerticesCallback(this.RecalculateUV);
    }

    /// <inheritdoc />
    protected override void OnDisable() {
      this.m_target.UnregisterDirtyVerticesCallback(this.RecalculateUV);
    }

    private void RecalculateUV() {
      var material = this.m_target.materialForRendering;

      if (Application.isPlaying) {
        // Bounds start inverted so the first UV replaces them; corners (0.5, 0.25) and (0.75, 0.5)
        // give (0.5, 0.75, 0.25, 0.5).
        var xMax = 0f;
        var xMin = 1f;
        var yMax = 0f;
        var yMin = 1f;

        var sprite = base.GetComponent<Image>().sprite;

        // With no sprite, the material keeps whatever _UVEdge it already had.
        if (sprite == null) {
          return;
        }

        var uv = sprite.uv;

        for (var i = 0; i < uv.Length; i++) {
          if (uv[i].x > xMax) {
            xMax = uv[i].x;
          }

          if (uv[i].x < xMin) {
            xMin = uv[i].x;
          }

          if (uv[i].y > yMax) {
            yMax = uv[i].y;
          }

          if (uv[i].y < yMin) {
            yMin = uv[i].y;
          }
        }

        material.SetVector("_UVEdge", new Vector4(xMin, xMax, yMin, yMax));
      }
      else {
        material.SetVector("_UVEdge", new Vector2(0, 1));
      }
    }
  }
}
