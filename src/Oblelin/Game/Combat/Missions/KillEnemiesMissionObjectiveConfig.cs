/*
 * Declares the kill-enemies objective node. Its config holds references to the enemies that must
 * die, and its data creates the KillEnemiesMissionObjectiveLogic that tracks them.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Kill enemies")]
    public class KillEnemiesMissionObjectiveConfig : MissionObjectiveConfig
    {
        /// <summary>
        /// Defaults to an empty array so the logic can loop over it without a null check. An empty
        /// list makes the objective complete at setup.
        /// </summary>
        [SerializeField, Reference()] UniqueId[] m_enemies = Array.Empty<UniqueId>();

        public UniqueId[] Enemies => m_enemies;

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new KillEnemiesMissionObjectiveData();
        }

        public override IEnumerable<Oblelin.Engine.Assets.AssetRef<GameObject>> Addressables => Enumerable.Empty<Oblelin.Engine.Assets.AssetRef<GameObject>>();
    }

    public class KillEnemiesMissionObjectiveData : MissionObjectiveData
    {

        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new KillEnemiesMissionObjectiveLogic(this, configNode);
        }
    }
}
