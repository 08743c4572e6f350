// Stand-in for UnityEngine.LayerMask (Unity 4): a 32-bit layer mask with implicit int conversions.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        public override string ToString()
        {
            return m_Mask.ToString();
        }
    }
}
