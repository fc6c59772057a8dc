// Stand-in for UnityEngine.Rendering.HighDefinition.CustomPass: a user rendering pass; HDRP never runs here, so it is never set up or executed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.HighDefinition
{
    [Serializable]
    public abstract class CustomPass
    {
        public string name = "Custom Pass";

        protected virtual bool executeInSceneView => true;

        protected virtual void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd)
        {
        }

        protected virtual void Execute(CustomPassContext ctx)
        {
        }

        protected virtual void Cleanup()
        {
        }

        public virtual IEnumerable<Material> RegisterMaterialForInspector()
        {
            yield break;
        }

        protected static RenderQueueRange GetRenderQueueRange(RenderQueueType type)
        {
            return type == RenderQueueType.All ? RenderQueueRange.all : new RenderQueueRange(0, 0);
        }
    }
}
