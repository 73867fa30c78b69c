/*
 * Keeps a static reference to the active terrain and gives ground heights for positions. If Awake
 * finds no terrain, it stays uninitialized and SampleHeight looks up Terrain.activeTerrain on
 * every call, returning 0 when there is none. The height helpers also let colliders above the
 * terrain count as ground.
 */
using UnityEngine;

public class ControllerTerrain : MonoBehaviour
{
    public static ControllerTerrain I;

    public static Terrain CurrentTerrain; // Ссылка на активный Terrain.
    private static bool isInit;

    public float PixelError = 200f;

    void Awake()
    {
        I = this;
        if (Terrain.activeTerrains.Length == 0)
        {
            Debug.LogError($"{GetType()} error: Terrain is no exist");
            return;
        }
        CurrentTerrain = Terrain.activeTerrain; // Получаем активный терейн.

        CurrentTerrain.heightmapPixelError = PixelError;

        isInit = true;
    }
    void OnDestroy()
    {
        isInit = false;
        CurrentTerrain = null;
    }
    public static float SampleHeight(ref Vector3 pos)
    {
        float result = 0;

        if (!isInit)
        {
            Terrain current = Terrain.activeTerrain;
            if (current != null)
                result = current.SampleHeight(pos);
        }
        else
        {
            result = CurrentTerrain.SampleHeight(pos);
        }
        return result;
    }
    public static Vector3 ChangeYPosToTerrain(Vector3 position, float addY)
    {
        position.y = CanBeRayAbove(ref position) + addY;
        return position;
    }
    /// <summary>
    /// Casts down, over all layers and ignoring triggers, for the gap between the point and the
    /// terrain height; for example, y 10 over terrain at 2 casts 8 units, and a roof at 5 returns
    /// 5. The position is not changed.
    /// </summary>
    public static float CanBeRayAbove(ref Vector3 position)
    {
        float result = SampleHeight(ref position);

        float d = System.Math.Abs(position.y - result);
        Ray ray = new Ray(position, TransEx.V3Down);

        if (Physics.Raycast(ray, out var hit, d, -1, QueryTriggerInteraction.Ignore))
        {
            result = hit.point.y;
        }
        return result;
    }
}
