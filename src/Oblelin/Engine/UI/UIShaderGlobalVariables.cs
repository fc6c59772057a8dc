/*
 * Creates one persistent object at load that writes unscaled time values into the global shader
 * vector _UnscaledTime every frame.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [ExecuteAlways]
    public class UIShaderGlobalVariables : MonoBehaviour
    {
        private static readonly int UNSCALED_TIME = Shader.PropertyToID("_UnscaledTime");

        /// <summary>
        /// Runs once at load. The object survives scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Initialize()
        {
            var go = new GameObject("UIShaderVariables");
            var comp = go.AddComponent<UIShaderGlobalVariables>();
            DontDestroyOnLoad(comp.gameObject);
        }

        private void Update()
        {
            UpdateVariables();
        }

        private static void UpdateVariables()
        {
            var unscaledTime = Time.unscaledTime;
            // For example, an unscaled time of 10 gives (0.5, 10, 20, 30).
            Shader.SetGlobalVector(UNSCALED_TIME, new Vector4()
            {
                x = unscaledTime / 20f,
                y = unscaledTime,
                z = unscaledTime * 2,
                w = unscaledTime * 3,
            });
        }
    }
}
