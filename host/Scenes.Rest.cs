// The rest of the city: the terrain under it (ControllerTerrain), the hiding of interactive
// objects, a hydrant that spouts a fountain once knocked loose, the water that kills whatever
// falls in, and the FPS counter on the UI (it removes itself, as in a release build). Blank art.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityRest()
    {
        new GameObject("Terrain").AddComponent<Terrain>().terrainData = new TerrainData();
        new GameObject("ControllerTerrain").AddComponent<ControllerTerrain>();
        new GameObject("HideInteractiveObjects").AddComponent<HideInteractiveObjects>();

        GameObject fountain = EngineLoop.Prefab(() =>
        {
            GameObject f = new GameObject("Fontan");
            f.AddComponent<FontanForce>();
            return f;
        });
        GameObject hydrant = new GameObject("Gidrant");
        hydrant.transform.position = new Vector3(20, 0, 30);
        hydrant.AddComponent<Rigidbody>();
        hydrant.AddComponent<FixedJoint>();
        hydrant.AddComponent<Gidrant>().fontan = fountain.transform;

        GameObject water = new GameObject("Water");
        water.transform.position = new Vector3(0, -10, 0);
        BoxCollider sea = water.AddComponent<BoxCollider>();
        sea.isTrigger = true;
        sea.size = new Vector3(2000, 2, 2000);
        water.AddComponent<WaterKill>();

        GameObject ui = GameObject.Find("UIRoot");
        GameObject fps = new GameObject("FPS", typeof(RectTransform));
        fps.transform.SetParent(ui == null ? null : ui.transform, false);
        fps.AddComponent<Text>();
        fps.AddComponent<FPSCounter>();
    }
}
