// Stand-in for the Unity engine: UnityEngine.Animator, holding its parameters and current state (no clips are played).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        /// <summary>Bools and triggers: a trigger stays set until reset.</summary>
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private int stateHash;
        private float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>True once a controller is given; blank objects have none.</summary>
        public bool isInitialized
        {
            get { return runtimeAnimatorController != null; }
        }

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void SetTrigger(string name) { bools[StringToHash(name)] = true; }

        public void SetTrigger(int id) { bools[id] = true; }

        public void ResetTrigger(string name) { bools[StringToHash(name)] = false; }

        public void ResetTrigger(int id) { bools[id] = false; }

        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }

        public void SetBool(int id, bool value) { bools[id] = value; }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        public bool GetBool(int id)
        {
            bool value;
            // A parameter that was never set quietly gives its default here, where Unity also logs
            // a warning that the parameter does not exist.
            return bools.TryGetValue(id, out value) && value;
        }

        public void SetInteger(string name, int value) { integers[StringToHash(name)] = value; }

        public void SetInteger(int id, int value) { integers[id] = value; }

        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }

        public int GetInteger(int id)
        {
            int value;
            return integers.TryGetValue(id, out value) ? value : 0;
        }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }

        public void SetFloat(int id, float value) { floats[id] = value; }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public float GetFloat(int id)
        {
            float value;
            return floats.TryGetValue(id, out value) ? value : 0f;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>Makes the state current; a normalizedTime of -infinity keeps the time when it is the same state.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The state changes at once, so GetCurrentAnimatorStateInfo reports it straight away;
            // Unity applies Play at the animator's next update, and layer is ignored.
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                stateTime = normalizedTime;
            }
            else if (stateNameHash != stateHash)
            {
                stateTime = 0f;
            }
            stateHash = stateNameHash;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored: one state serves every layer, where Unity keeps a current
            // state for each layer.
            return new AnimatorStateInfo(stateHash, stateTime);
        }

        /// <summary>Advances the current state's time; each state lasts one second.</summary>
        public void Update(float deltaTime)
        {
            stateTime += deltaTime * speed;
        }
    }
}
