using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// A queued change of happiness: Value scaled by Modifier.
    /// </summary>
    public struct HappinessChangeData : IBufferElementData
    {
        public int Value;
        public float Modifier;
    }
}
