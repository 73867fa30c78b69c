/*
 * A MonoBehaviour that only stores a mesh, a material and a Cap transform in public fields.
 */
using UnityEngine;

public class ModelDataPrefab : MonoBehaviour
{
    public Mesh     Mesh;
    public Material Material;
    public Transform Cap;
}
