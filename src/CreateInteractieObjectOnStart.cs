/*
 * Spawns each listed prefab at its stored positions and Euler rotations when the scene starts,
 * then destroys its own GameObject so spawning happens once.
 */
using UnityEngine;

public class CreateInteractieObjectOnStart : MonoBehaviour
{
    [System.Serializable]
    public class IntercativeObj
    {
        public GameObject Obj;

        [System.Serializable]
        public class TFInfo
        {
            public Vector3 pos;
            public Vector3 rot;
        }

        [HideInInspector]
        public TFInfo[] Positions;
    }

    public IntercativeObj[] Objs;

    // Start is called before the first frame update
    void Start()
    {
        GameObject go;
        for (int i = 0; i < Objs.Length; ++i)
        {
            var o = Objs[i];

            // Entries without a prefab are skipped.
            if (o.Obj == null) continue;
            for (int j = 0; j < o.Positions.Length; ++j)
            {
                go = (GameObject)Instantiate(o.Obj, o.Positions[j].pos, Quaternion.Euler(o.Positions[j].rot));
            }
        }

        // A zero delay removes this spawner at the end of the frame.
        Destroy(this.gameObject, 0);
    }
}
