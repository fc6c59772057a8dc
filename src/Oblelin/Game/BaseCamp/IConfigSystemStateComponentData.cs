namespace Oblelin.Game.BaseCamp;

/// <summary>
/// Marks a config component that stays on its entity as system state.
/// </summary>
public interface IConfigSystemStateComponentData
{
}
