/*
 * Read-only mission contract that extends IDatabaseObject and IMissionObjectiveContainer. It adds
 * story event, names, type, rewards, the start, success and failure action lists, UniqueId spawner
 * and object references, zone, flags, and three float delays. Every member is a getter, so
 * implementers decide where each value comes from.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Item;
using Oblelin.Game.Story;
using Game.Combat.Scripts.Missions;
using I2.Loc;

namespace Oblelin.Game.Combat.Missions;

public interface IMission : IDatabaseObject, IMissionObjectiveContainer
{
    public StoryEvent StoryEvent { get; }
    /// <summary>
    /// EnglishName is a plain string, unlike the LocalizedString Name below.
    /// </summary>
    public string EnglishName { get; }
    public LocalizedString Name { get; }
    public MissionType Type { get; }
    public List<ItemQuantity> MissionRewards { get; }
    public List<ActionConfig> StartActions { get; }
    public List<ActionConfig> SuccessActions { get; }
    public List<ActionConfig> FailureActions { get; }
    public UniqueId[] OnStartSpawners { get; }
    public UniqueId[] OnStartObjects { get; }
    public bool Repeatable { get; }
    public Zone Zone { get; }
    public bool AutoExit { get; }
    public bool ShowThanksForPlaying { get; }
    public bool FailOnPlayerDeath { get; }
    public float MissionSuccessDelay { get; }
    public float MissionFailedDelay { get; }
    public float PlayerDeathDelay { get; }
}
