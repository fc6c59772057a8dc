/*
 * Component with a float target detection angle plus aggro and aggro-lost ranges.
 */
using Unity.Entities;

namespace Oblelin.Game.Character;

public struct AICombatSettingsComponent : IComponentData
{
    public float TargetDetectionAngle;
    public float AggroRange;
    public float AggroLostRange;
}
