/*
 * Scene singleton that exposes the HDRP full-screen custom pass used for resource outlines. The
 * pass is found by name in the serialized custom pass volume.
 */
using Oblelin.Engine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine;

namespace Oblelin.Game.Interactions
{
    public class LayeredOutlineProvider : MonoSingleton<LayeredOutlineProvider>
    {
        [SerializeField] private CustomPassVolume m_resourceCustomPassVolume = default;
        
        private FullScreenCustomPass m_resourceFullScreenCustomPass;
        private const string RESOURCE_FULLSCREEN_PASS_NAME = "LayeredOutline-FullScreen-Resource";
        
        public FullScreenCustomPass ResourceFullScreenCustomPass
        {
            get
            {
                // Searches the volume's passes on first access and caches the match. If no pass
                // has the name, null is returned and the search repeats on the next access.
                if (m_resourceFullScreenCustomPass == null)
                {
                    foreach (var item in m_resourceCustomPassVolume.customPasses)
                    {
                        if (item.name == RESOURCE_FULLSCREEN_PASS_NAME)
                        {
                            m_resourceFullScreenCustomPass = (FullScreenCustomPass)item;
                            break;
                        }
                    }
                }
                return m_resourceFullScreenCustomPass;
            }
        }
    }
}
