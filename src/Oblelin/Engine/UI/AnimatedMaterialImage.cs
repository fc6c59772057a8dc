/*
 * A UI Image that renders with its own copy of the assigned material and writes the sprite's outer
 * UV rectangle into the "_SpriteRect" shader property. The copy is made lazily in
 * materialForRendering, made again whenever the assigned material changes, and destroyed on
 * disable. Material modifiers on the same object are applied on top of the copy. The property is
 * pushed again after animation applies properties.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    //To use it, replace your image by animated material image and have a material assigned with this shader
    [ExecuteAlways]
    public class AnimatedMaterialImage : Image
    {
        private const string SPRITE_RECT_ID = "_SpriteRect";

        public override Material materialForRendering
        {
            get
            {
                // Recreate the copy when none exists yet or a different material has been
                // assigned; the old copy is destroyed first.
                if (m_instance == null || m_source != material) {
                    ClearInstance();
                    m_source = material;
                    m_instance = Instantiate(material);
                }
                Material currentMat = m_instance;
                // Each IMaterialModifier receives the previous result, so the chain runs in
                // component order and the returned material may be a modifier's rather than the
                // copy.
                foreach (IMaterialModifier modifier in GetComponents<IMaterialModifier>()) {
                    currentMat = modifier.GetModifiedMaterial(currentMat);
                }
                if (sprite) {
                    // Written on the final material, after modifiers, so the value lands on the
                    // material that actually renders.
                    currentMat.SetVector(SPRITE_RECT_ID, DataUtility.GetOuterUV(sprite));
                }
                return currentMat;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ClearInstance();
        }

        private void ClearInstance() {
            if (m_instance != null) {
                // Destroy is only allowed in play mode; in edit mode, where ExecuteAlways makes
                // this run, DestroyImmediate is required.
                if (Application.isPlaying) {
                    Destroy(m_instance);
                } else {
                    DestroyImmediate(m_instance);
                }
                m_instance = null;
            }
        }

        protected override void OnDidApplyAnimationProperties() {
            base.OnDidApplyAnimationProperties();
            // The Animator may have just swapped the sprite, so its UV rectangle is written again.
            SetOuterUVProperty();
        }

        private void SetOuterUVProperty() {
            if (sprite) {
                Vector4 outerUV = DataUtility.GetOuterUV(sprite);
                // Going through materialForRendering recreates the copy if needed and already
                // writes the same vector once.
                materialForRendering.SetVector(SPRITE_RECT_ID, outerUV);
            }
        }

        private Material m_instance = null;
        private Material m_source = null;
    }

}
