/*
 * Configures an objective whose targets are the listed destructible ids; at runtime it supplies a
 * fresh DestroyDestructibleObjectiveData and no addressable prefabs to load.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Assets;
using Oblelin.Game.Fracturing;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Destroy Destructible")]
    public class DestroyDestructibleObjectiveConfig : MissionObjectiveConfig 
    {
        [Reference(null)]
        [SerializeField] 
        private UniqueId[] m_destructibles = Array.Empty<UniqueId>();
        public UniqueId[] Destructibles => m_destructibles;
        
        public override MissionObjectiveData CreateMissionObjectiveData() => new DestroyDestructibleObjectiveData();

        public override System.Collections.Generic.IEnumerable<AssetRef<GameObject>> Addressables => System.Array.Empty<AssetRef<GameObject>>();
    }
}
