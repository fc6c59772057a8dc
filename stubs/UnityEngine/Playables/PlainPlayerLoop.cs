// Stand-in helper: adds the plain engine parts that advance each frame (directors) to the Update phase of the current player loop, unless already there.
using System;
using UnityEngine.LowLevel;

namespace UnityEngine
{
    internal static class PlainPlayerLoop
    {
        public static void Register(Type type, PlayerLoopSystem.UpdateFunction update)
        {
            PlayerLoopSystem root = LowLevel.PlayerLoop.GetCurrentPlayerLoop();
            int index = root.subSystemList == null ? -1 : Array.FindIndex(root.subSystemList, p => p.type == typeof(UnityEngine.PlayerLoop.Update));
            if (index < 0)
            {
                return;
            }
            PlayerLoopSystem[] systems = root.subSystemList[index].subSystemList ?? new PlayerLoopSystem[0];
            if (Array.Exists(systems, s => s.type == type))
            {
                return;
            }
            Array.Resize(ref systems, systems.Length + 1);
            systems[systems.Length - 1] = new PlayerLoopSystem { type = type, updateDelegate = update };
            root.subSystemList[index].subSystemList = systems;
            LowLevel.PlayerLoop.SetPlayerLoop(root);
        }
    }
}
