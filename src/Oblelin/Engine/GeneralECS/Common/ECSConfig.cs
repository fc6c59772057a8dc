using Unity.Collections;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Settings for ECS work; Default allocates command buffers that live until played back in the
    /// same frame.
    /// </summary>
    public struct ECSConfig
    {
        public static ECSConfig Default => new ECSConfig { Allocator = Allocator.TempJob };

        public Allocator Allocator;
    }
}
