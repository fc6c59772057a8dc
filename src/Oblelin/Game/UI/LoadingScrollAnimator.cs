/*
 * On enable, finds the horizontal UV range of the Image's sprite and sends it to the shader as
 * _UVEdge. In edit mode it sends the full range (0, 1) instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Oblelin.Game.UI {
  [ExecuteAlways]
  [RequireComponent(typeof(Graphic))]
  public class LoadingScrollAnimator : UIBehaviour {
    [SerializeField]
    [HideInInspector]
    private Graphic m_target;

    /// <inheritdoc />
    protected override void OnEnable() {
      this.m_target = base.GetComponent<Graphic>();

      var material = this.m_target.materialForRendering;

      if (Application.isPlaying) {
        // Bounds start inverted so the first UV replaces both; UV x values 0.25 and 0.5 give
        // (0.25, 0.5). With no sprite, nothing is set.
        var max = 0f;
        var min = 1f;

        var sprite = base.GetComponent<Image>().sprite;

        if (sprite == null) {
          return;
        }

        var uv = sprite.uv;

        for (var i = 0; i < uv.Length; i++) {
          if (uv[i].x > max) {
            max = uv[i].x;
          }

          if (uv[i].x < min) {
            min = uv[i].x;
          }
        }

        material.SetVector("_UVEdge", new Vector2(min, max));
      }
      else {
        material.SetVector("_UVEdge", new Vector2(0, 1));
      }
    }
  }
}
