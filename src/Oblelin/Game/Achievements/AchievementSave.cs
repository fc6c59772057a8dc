/*
 * Serializable struct pairing an achievement's ConfigId with its status and a completion count.
 */
namespace Oblelin.Game.Achievements;

using System;
using Oblelin.Engine.Database;

[Serializable]
public struct AchievementSave
{
    public ConfigId ConfigId;
    public AchievementStatus Status;
    public int CompletionCount;
}
