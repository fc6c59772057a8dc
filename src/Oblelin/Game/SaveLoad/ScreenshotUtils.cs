/*
 * Captures a small image of the game view by rendering the main camera into an offscreen texture
 * and reading it back. Take returns JPG bytes and destroys the intermediate texture.
 * GameViewScreenshot and TakeScreenshot return a Texture2D that the caller must destroy.
 */
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    public class ScreenshotUtils
    {
        public static byte[] Take()
        {
            var tex = GameViewScreenshot();
            byte[] bytes = tex.EncodeToJPG();
            Object.Destroy(tex);
            return bytes;
        }

        public static Texture2D GameViewScreenshot()
        {
            var mainCamera = Camera.main;
            // Width is fixed at 640 and height follows the camera's aspect ratio. A 1920x1080 view
            // gives a ratio of 1.777..., and 640 / 1.777... = 360.
            float aspectRatio = (float)mainCamera.pixelWidth / (float)mainCamera.pixelHeight;
            const int SCREENSHOT_WIDTH = 640;
            Vector2Int screenshotTextureSize = new(SCREENSHOT_WIDTH, Mathf.FloorToInt(SCREENSHOT_WIDTH / aspectRatio));
            var screenshot = TakeScreenshot(screenshotTextureSize.x, screenshotTextureSize.y, mainCamera);
            return screenshot;
        }

        public static Texture2D TakeScreenshot(int width, int height, Camera camera)
        {
            // When a main camera exists, it is used in place of the camera passed in.
            if(Camera.main != null)
                camera = Camera.main;

            var renderTexture = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32);
            var originalTarget = camera.targetTexture;
            // The camera's own target is saved and put back right after Render, so the camera
            // draws to its usual target again on later frames.
            camera.targetTexture = renderTexture;
            camera.Render();
            camera.targetTexture = originalTarget;

            var screenshot = new Texture2D(width, height, TextureFormat.ARGB32, false);

            var oldRenderTexture = RenderTexture.active;
            // ReadPixels copies from the active render texture, so the temporary one is made
            // active for the read and the previous one is restored afterwards.
            RenderTexture.active = renderTexture;
            screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshot.Apply(false);
            RenderTexture.active = oldRenderTexture;

            RenderTexture.ReleaseTemporary(renderTexture);

            return screenshot;
        }
    }
}
