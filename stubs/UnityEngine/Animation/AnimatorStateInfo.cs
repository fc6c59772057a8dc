// Stand-in for UnityEngine.AnimatorStateInfo: the state an animator layer plays, its names' and tag's hashes, its length and how far it is.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, int tagHash, float normalizedTime, float length, bool loop = false)
        {
            this.loop = loop;
            this.fullPathHash = fullPathHash;
            this.shortNameHash = shortNameHash;
            this.tagHash = tagHash;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        internal AnimatorStateInfo(int stateHash, float normalizedTime)
            : this(stateHash, stateHash, 0, normalizedTime, 0f)
        {
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }
        public int tagHash { get; }
        public float normalizedTime { get; }
        public float length { get; }
        public bool loop { get; }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == fullPathHash || hash == shortNameHash;
        }
    }
}
