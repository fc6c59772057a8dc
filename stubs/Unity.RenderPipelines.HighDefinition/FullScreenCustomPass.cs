// Stand-in for UnityEngine.Rendering.HighDefinition.FullScreenCustomPass: a full-screen material pass; it keeps its material.
using System;

namespace UnityEngine.Rendering.HighDefinition
{
    [Serializable]
    public class FullScreenCustomPass : CustomPass
    {
        public Material fullscreenPassMaterial;
    }
}
