/*
 * At startup, this regroups every mesh renderer under obj by shared material. It first collects
 * the distinct materials, then creates one child GameObject per material, named after that
 * material. Each renderer's transform whose material matches is then moved under that group.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortMeshesByOneMaterialOnGroup : MonoBehaviour
{
    public Transform obj; // assign this in the inspector with a public Transform variable

    private void Start()
    {
        GameObject gameObjectGroup;

        MeshRenderer[] allMeshRenderers = obj.GetComponentsInChildren<MeshRenderer>(); // get all mesh renderer components from children

        List<Material> uniqueMaterials = new List<Material>();

        foreach (var meshRenderer in allMeshRenderers)
        {
            // Contains compares material references, so two different materials with the same name
            // still get separate groups.
            if (!uniqueMaterials.Contains(meshRenderer.sharedMaterial))
            {
                uniqueMaterials.Add(meshRenderer.sharedMaterial);
            }
        }

        for (int i = 0; i < uniqueMaterials.Count; i++)
        {
            gameObjectGroup = new GameObject();
            // Each group becomes a direct child of obj.
            gameObjectGroup.transform.SetParent(obj);

            gameObjectGroup.name = uniqueMaterials[i].name;

            foreach (MeshRenderer meshRenderer in allMeshRenderers)
            {
                if (uniqueMaterials[i] == meshRenderer.sharedMaterial) 
                {
                    meshRenderer.transform.SetParent(gameObjectGroup.transform);
                }
            }
        }
    }
}
