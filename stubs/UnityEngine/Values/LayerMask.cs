// Stand-in for UnityEngine: LayerMask, the 32 named layers (builtin names fixed, other names get free slots on first ask).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly object Sync = new object();
        private static readonly string[] Names = CreateNames();
        // Slots handed out to names the game asks for, in this order: the user range first, then the spare builtin slots.
        private static readonly int[] FreeSlots = CreateFreeSlots();

        private int m_Mask;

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

        private static string[] CreateNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        private static int[] CreateFreeSlots()
        {
            List<int> slots = new List<int>();
            for (int i = 8; i < 32; i++)
            {
                slots.Add(i);
            }
            slots.Add(3);
            slots.Add(6);
            slots.Add(7);
            return slots.ToArray();
        }

        // The layer index of a name; an unknown name takes the next free slot, so the same name always gets the same index.
        // -1 when the name is empty or all 32 layers are taken.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (Sync)
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    if (Names[i] == layerName)
                    {
                        return i;
                    }
                }
                foreach (int slot in FreeSlots)
                {
                    if (Names[slot] == null)
                    {
                        Names[slot] = layerName;
                        return slot;
                    }
                }
                return -1;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32)
            {
                return string.Empty;
            }
            lock (Sync)
            {
                return Names[layer] ?? string.Empty;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
