/*
 * Supplies the camera for UI graphic raycasts, chosen by the render mode of the UIManager
 * singleton's root canvas, and falls back to the base raycaster's camera when no UIManager exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public class UICameraGraphicRaycaster : GraphicRaycaster
    {
        public override Camera eventCamera
        {
            get
            {
                if (MonoSingleton<UIManager>.Instance == null)
                    return base.eventCamera;

                var rootCanvas = MonoSingleton<UIManager>.Instance.RootCanvas;

                switch (rootCanvas.renderMode)
                {
                    case RenderMode.ScreenSpaceOverlay:
                        // Overlay canvases are raycast in screen pixels, so no camera is returned.
                        return null;
                    case RenderMode.ScreenSpaceCamera:
                        // Camera-space canvases use the manager's UI camera, not the canvas's own
                        // worldCamera.
                        return MonoSingleton<UIManager>.Instance.UICamera;
                    case RenderMode.WorldSpace:
                        return rootCanvas.worldCamera;
                    default:
                        return null;

                }
            }
        }
    }
}
