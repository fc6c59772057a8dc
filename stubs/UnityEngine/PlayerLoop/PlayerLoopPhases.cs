// Stand-in for the UnityEngine.PlayerLoop phase types: they name the nodes of the default player loop tree.
namespace UnityEngine.PlayerLoop
{
    public struct Initialization
    {
    }

    public struct EarlyUpdate
    {
        public struct ScriptRunDelayedStartupFrame
        {
        }
    }

    public struct FixedUpdate
    {
        public struct ScriptRunBehaviourFixedUpdate
        {
        }

        public struct PhysicsFixedUpdate
        {
        }

        public struct ScriptRunDelayedFixedFrameRate
        {
        }
    }

    public struct PreUpdate
    {
    }

    /// <summary>
    /// Unity also nests DirectorUpdate here; this stub lacks it, and directors join Update under
    /// their own type.
    /// </summary>
    public struct Update
    {
        public struct ScriptRunBehaviourUpdate
        {
        }

        public struct ScriptRunDelayedDynamicFrameRate
        {
        }

        public struct ScriptRunDelayedTasks
        {
        }
    }

    public struct PreLateUpdate
    {
        public struct AIUpdatePostScript
        {
        }

        public struct DirectorUpdateAnimationBegin
        {
        }

        public struct ScriptRunBehaviourLateUpdate
        {
        }
    }

    public struct PostLateUpdate
    {
        public struct PlayerSendFrameComplete
        {
        }
    }
}
