// Stand-in for UnityEngine.LayerMask (Unity 4): a 32-bit layer mask with implicit int conversions,
// plus the layer name table (32 names; builtins 0 "Default", 1 "TransparentFX", 2 "Ignore Raycast",
// 4 "Water", 5 "UI") that the host fills with SetLayerName for NameToLayer/LayerToName/GetMask.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = DefaultNames();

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

        static string[] DefaultNames()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "";
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        // Host API: names layer 0..31 (null or "" clears it).
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= 32)
            {
                throw new ArgumentOutOfRangeException("layer", "Layer numbers must be between 0 and 31");
            }
            s_Names[layer] = name ?? "";
        }

        // Layer number of a name, -1 when no layer has it.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < s_Names.Length; i++)
            {
                if (s_Names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // Name of a layer, "" when it has none.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32)
            {
                return "";
            }
            return s_Names[layer];
        }

        // Mask with the bits of the named layers set (unknown names are skipped).
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null)
            {
                return 0;
            }
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public override string ToString()
        {
            return m_Mask.ToString();
        }
    }
}
