// Stand-in for UnityEngine.LowLevel.PlayerLoop: the tree of systems the stand-in player loop runs each frame.
using System;
using UnityEngine.PlayerLoop;

namespace UnityEngine.LowLevel
{
    public static class PlayerLoop
    {
        private static PlayerLoopSystem s_Current = GetDefaultPlayerLoop();

        internal static PlayerLoopSystem Current => s_Current;

        public static PlayerLoopSystem GetCurrentPlayerLoop() => Copy(s_Current);

        public static void SetPlayerLoop(PlayerLoopSystem loop) => s_Current = Copy(loop);

        /// <summary>
        /// Unity's default loop has many more systems, run through native update functions; here
        /// Initialization and PreUpdate are empty, and each other phase has only the few nodes
        /// below, each calling a managed updateDelegate.
        /// </summary>
        public static PlayerLoopSystem GetDefaultPlayerLoop()
        {
            return new PlayerLoopSystem
            {
                subSystemList = new[]
                {
                    Phase(typeof(Initialization)),
                    Phase(typeof(EarlyUpdate),
                        Node(typeof(EarlyUpdate.ScriptRunDelayedStartupFrame), ScriptRunner.RunStarts)),
                    Phase(typeof(UnityEngine.PlayerLoop.FixedUpdate),
                        Node(typeof(UnityEngine.PlayerLoop.FixedUpdate.ScriptRunBehaviourFixedUpdate), ScriptRunner.RunFixedUpdate),
                        Node(typeof(UnityEngine.PlayerLoop.FixedUpdate.PhysicsFixedUpdate), Physics.FixedStep),
                        Node(typeof(UnityEngine.PlayerLoop.FixedUpdate.ScriptRunDelayedFixedFrameRate), () => ScriptRunner.RunCoroutines(ScriptRunner.Phase.FixedUpdate))),
                    Phase(typeof(PreUpdate)),
                    Phase(typeof(Update),
                        Node(typeof(Update.ScriptRunBehaviourUpdate), ScriptRunner.RunUpdate),
                        Node(typeof(Update.ScriptRunDelayedDynamicFrameRate), () => ScriptRunner.RunCoroutines(ScriptRunner.Phase.Update)),
                        Node(typeof(Update.ScriptRunDelayedTasks), PlayerHost.RunDelayedTasks)),
                    Phase(typeof(PreLateUpdate),
                        Node(typeof(PreLateUpdate.AIUpdatePostScript), AI.NavMeshAgent.UpdateAgents),
                        Node(typeof(PreLateUpdate.DirectorUpdateAnimationBegin), Animator.UpdateAnimators),
                        Node(typeof(PreLateUpdate.ScriptRunBehaviourLateUpdate), ScriptRunner.RunLateUpdate)),
                    Phase(typeof(PostLateUpdate),
                        Node(typeof(PostLateUpdate.PlayerSendFrameComplete), () => ScriptRunner.RunCoroutines(ScriptRunner.Phase.EndOfFrame)))
                }
            };
        }

        private static PlayerLoopSystem Phase(Type type, params PlayerLoopSystem[] subSystems) => new PlayerLoopSystem { type = type, subSystemList = subSystems };

        private static PlayerLoopSystem Node(Type type, PlayerLoopSystem.UpdateFunction update) => new PlayerLoopSystem { type = type, updateDelegate = update };

        private static PlayerLoopSystem Copy(PlayerLoopSystem system)
        {
            if (system.subSystemList != null)
            {
                system.subSystemList = Array.ConvertAll(system.subSystemList, Copy);
            }
            return system;
        }
    }
}
