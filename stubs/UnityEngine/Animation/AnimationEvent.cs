// Stand-in for UnityEngine.AnimationEvent: an event an animation clip fires at a time.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
    }
}
