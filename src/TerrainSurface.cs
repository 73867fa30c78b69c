/*
 * Samples the active terrain's splat map at a world position and returns either every layer's
 * blend weight or the index of the strongest layer.
 */
using UnityEngine;

public class TerrainSurface : MonoBehaviour
{
    public static float[] GetTextureMix(Vector3 worldPos)
    {
        Terrain terrain = Terrain.activeTerrain;
        TerrainData terrainData = terrain.terrainData;
        Vector3 terrainPos = terrain.transform.position;
        // The world offset is scaled to alphamap cells. For example, an x offset of 50 on a
        // terrain 100 wide with a 512-wide alphamap gives mapX 256.
        int mapX = (int) ((worldPos.x - terrainPos.x) / terrainData.size.x * terrainData.alphamapWidth);
        int mapZ = (int) ((worldPos.z - terrainPos.z) / terrainData.size.z * terrainData.alphamapHeight);
        float[,,] splatmapData = terrainData.GetAlphamaps(mapX, mapZ, 1, 1);
        float[] cellMix = new float[splatmapData.GetUpperBound(2) + 1];
        for (int n = 0; n < cellMix.Length; n++)
        {
            cellMix[n] = splatmapData[0, 0, n];
        }
        return cellMix;
    }
    public static int GetMainTexture(Vector3 worldPos)
    {
        float[] mix = GetTextureMix(worldPos);
        float maxMix = 0;
        int maxIndex = 0;
        for (int n = 0; n < mix.Length; n++)
        {
            // The strict comparison keeps the lowest index on ties, and all-zero weights give 0.
            if (mix[n] > maxMix)
            {
                maxIndex = n;
                maxMix = mix[n];
            }
        }
        return maxIndex;
    }
}
