/*
 * Managed ECS component that carries a file name string.
 */
using Unity.Collections;
using Unity.Entities;
using Unity.Properties;

namespace Oblelin.Engine.Serialization
{
    public class SaveWorldComponent : IComponentData
    {
        public string FileName { get; set; }
    }
}
