// Stand-in for the Unity engine: LayerMask (a fixed table of layer names: Unity's built-ins and those src names).

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = BuildNames();

        static string[] BuildNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            // Where the game's masks put them: a character cannot stand up under what is on 29 or 30
            // (vehicles, which GroundVehicle keeps on "GunsCamera"), and explosions reach 28 to 30.
            names[29] = "Camera";
            names[30] = "GunsCamera";
            return names;
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        // -1 for a name that is not in the table, as in Unity.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++)
                if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
