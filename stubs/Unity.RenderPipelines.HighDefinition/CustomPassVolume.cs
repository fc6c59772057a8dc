// Stand-in for UnityEngine.Rendering.HighDefinition.CustomPassVolume: a volume holding custom passes.
using System.Collections.Generic;

namespace UnityEngine.Rendering.HighDefinition
{
    public class CustomPassVolume : MonoBehaviour
    {
        public List<CustomPass> customPasses = new List<CustomPass>();
    }
}
