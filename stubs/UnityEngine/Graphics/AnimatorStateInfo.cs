// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo, what an Animator tells of its current state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int hash, float time)
        {
            fullPathHash = hash;
            shortNameHash = hash;
            normalizedTime = time;
        }

        public int fullPathHash { get; private set; }

        public int shortNameHash { get; private set; }

        public float normalizedTime { get; private set; }

        /// <summary>Each state lasts one second.</summary>
        public float length
        {
            get { return 1f; }
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == fullPathHash;
        }
    }
}
