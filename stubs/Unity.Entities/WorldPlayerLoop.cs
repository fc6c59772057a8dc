// Stand-in for the player-loop side of Unity.Entities (ScriptBehaviourUpdateOrder): a world's root groups run in the Initialization, Update and PreLateUpdate phases.
using System;
using System.Linq;
using UnityEngine.LowLevel;

namespace Unity.Entities
{
    internal static class WorldPlayerLoop
    {
        sealed class Updater
        {
            public World World;
            public ComponentSystemGroup Group;

            public void Update()
            {
                if (World.IsCreated)
                {
                    Group.Update();
                }
            }
        }

        static readonly (Type Phase, Type Group)[] s_Phases =
        {
            (typeof(UnityEngine.PlayerLoop.Initialization), typeof(InitializationSystemGroup)),
            (typeof(UnityEngine.PlayerLoop.Update), typeof(SimulationSystemGroup)),
            (typeof(UnityEngine.PlayerLoop.PreLateUpdate), typeof(PresentationSystemGroup))
        };

        public static void Add(World world)
        {
            var loop = PlayerLoop.GetCurrentPlayerLoop();
            for (var i = 0; i < loop.subSystemList.Length; i++)
            {
                var phase = s_Phases.FirstOrDefault(p => p.Phase == loop.subSystemList[i].type);
                if (phase.Group != null && world.GetExistingSystem(phase.Group) is ComponentSystemGroup group)
                {
                    var updater = new Updater { World = world, Group = group };
                    var node = new PlayerLoopSystem { type = phase.Group, updateDelegate = updater.Update };
                    loop.subSystemList[i].subSystemList = (loop.subSystemList[i].subSystemList ?? Array.Empty<PlayerLoopSystem>()).Append(node).ToArray();
                }
            }
            PlayerLoop.SetPlayerLoop(loop);
        }

        public static void Remove(World world)
        {
            var loop = PlayerLoop.GetCurrentPlayerLoop();
            for (var i = 0; i < loop.subSystemList.Length; i++)
            {
                loop.subSystemList[i].subSystemList = loop.subSystemList[i].subSystemList?.Where(s => !(s.updateDelegate?.Target is Updater u && u.World == world)).ToArray();
            }
            PlayerLoop.SetPlayerLoop(loop);
        }
    }
}
