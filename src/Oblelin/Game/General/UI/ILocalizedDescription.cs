namespace Oblelin.Game.General.UI;

/// <summary>
/// Something that writes its own localized description, filling its parameters from TParam.
/// </summary>
public interface ILocalizedDescription<TParam>
{
    string GetLocalizedDescription(TParam paramProvider);
}
