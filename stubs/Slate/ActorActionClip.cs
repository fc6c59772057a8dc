// Stand-in for Slate.ActorActionClip<T>: a clip acting on an actor component of type T; nothing is evaluated.
using UnityEngine;

namespace Slate
{
    public abstract class ActorActionClip<T> where T : Component
    {
        public T actor { get; internal set; }

        public virtual bool isValid => actor != null;
    }
}
