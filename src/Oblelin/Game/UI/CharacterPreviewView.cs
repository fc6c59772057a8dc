/*
 * Renders a live preview of a character entity into a RawImage through the shared character
 * preview controller. On the first refresh it creates a render texture sized to the image's rect.
 * It then asks the portrait taker to draw the character into that texture, and OnDisable destroys
 * the texture.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character.UI;
using System.Threading;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CharacterPreviewView : EntityViewUI
    {
        [SerializeField] private RawImage m_uiView = null;
        [SerializeField] private CameraPreviewPortraitTaker.CameraSetup m_cameraSetup = default;
        [SerializeField] private bool m_animated;

        private RenderTexture m_renderTexture;

        protected override bool IsValid(Entity data) => base.IsValid(data) && ECS.HasObject<CustomizationComponent>(data);

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Unity's overloaded null check also returns true after Destroy, so the refresh that
            // follows an OnDisable creates a new texture.
            if (m_renderTexture == null)
            {
                Vector2 size = m_uiView.rectTransform.rect.size;
                var rectOnCanvas = m_uiView.rectTransform.localToWorldMatrix.MultiplyVector(m_uiView.rectTransform.rect.size);
                var sizeOnCanvas = m_uiView.canvas.transform.worldToLocalMatrix.MultiplyVector(rectOnCanvas);
                // The size is the rect's size in local units, truncated to whole pixels, with a
                // 32-bit depth buffer and 16 antialiasing samples.
                m_renderTexture = new RenderTexture((int)size.x, (int)size.y, 32)
                {
                    antiAliasing = 16
                };
            }
            MonoSingleton<CharacterPreviewController>.Instance.PortraitTaker.TakePortrait(() =>
            {
                MonoSingleton<CharacterPreviewController>.Instance.SetCharacter(Data, true);
            }, m_renderTexture, new Rect(0, 0, 1, 1), m_cameraSetup, m_animated);
            m_uiView.texture = m_renderTexture;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (m_renderTexture != null)
            {
                Destroy(m_renderTexture);
            }
        }
    }
}
