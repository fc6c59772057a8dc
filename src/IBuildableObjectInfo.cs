using Oblelin.Engine.Database;
using Oblelin.Engine;
using Oblelin.Game.Research.UnlockRequirement;
using Oblelin.Engine;

/// <summary>
/// What the build menu needs of a buildable config: its id, display info, cost and limits, and
/// unlock requirements.
/// </summary>
public interface IBuildableObjectInfo
{
    ConfigId Id { get; }
    GeneralInfo GeneralInfo { get; }
    BuildableObjectInfo BuildableObjectInfo { get; }
    UnlockRequirements UnlockRequirements { get; }
}
