// Stand-in for UnityEngine.AnimatorStateInfo: the state an animator layer was told to play.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int stateHash, float normalizedTime)
            : this()
        {
            fullPathHash = stateHash;
            shortNameHash = stateHash;
            this.normalizedTime = normalizedTime;
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }
        public float normalizedTime { get; }
        public float length { get; }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == fullPathHash || hash == shortNameHash;
        }
    }
}
