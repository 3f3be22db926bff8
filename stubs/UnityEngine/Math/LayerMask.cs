// Stand-in for the Unity engine: LayerMask.
using System;

namespace UnityEngine
{
    /// <summary>Bit mask of layers (bit n set: layer n included).</summary>
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int value)
        {
            LayerMask mask;
            mask.m_Mask = value;
            return mask;
        }
    }
}
