/*
 * Gives SceneLoadingSystem the LoadSceneMode for the zone's first scene, plus a flag that makes it
 * skip loading the zone's scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Oblelin.Engine.ZoneManagement
{
    public class SceneLoadingParameters : IZoneLoadingParameter
    {
        public LoadSceneMode Mode { get; private set; }
        
        public bool SkipSceneLoad { get; private set; }
        
        public SceneLoadingParameters(LoadSceneMode mode, bool skipSceneLoad = false)
        {
            Mode = mode;
            SkipSceneLoad = skipSceneLoad;
        }
    }
}
