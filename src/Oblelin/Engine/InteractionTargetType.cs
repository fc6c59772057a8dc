namespace Oblelin.Engine
{
    /// <summary>
    /// None, the default, is a plain interaction target.
    /// </summary>
    public enum InteractionTargetType
    {
        None,
        DerelictBuilding
    }
}
