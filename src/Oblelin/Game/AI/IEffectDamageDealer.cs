namespace Oblelin.Game.AI
{
    /// <summary>
    /// A damage dealer that applies its damage as a lasting effect rather than a single hit.
    /// </summary>
    public interface IEffectDamageDealer
    {
    }
}
