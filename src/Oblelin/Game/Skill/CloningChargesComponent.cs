using Unity.Entities;

namespace Oblelin.Game.Skill
{
    /// <summary>
    /// The cloning charges the player has; one saved singleton holds it.
    /// </summary>
    public struct CloningChargesComponent : IComponentData
    {
        public int Value;
    }
}
