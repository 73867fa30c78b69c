/*
 * Spawns a prefab as a child at this object's position and rotation in Awake. If the prefab has a
 * VehicleInfo, it passes that vehicle to a GetIn on the same object and keeps it for Get, which
 * otherwise returns null.
 */
using UnityEngine;

public class PrefabSpawnerForGetin : MonoBehaviour
{
    [SerializeField] GameObject m_Prefab;

    private VehicleInfo m_Car;

    private void Awake()
    {
        GameObject go = GameObject.Instantiate(m_Prefab, transform.position, transform.rotation);
        go.transform.SetParent(transform);

        m_Car = go.GetComponent<VehicleInfo>();
        if (m_Car != null)
        {
            PrilaVan.GetIn getIn = GetComponent<PrilaVan.GetIn>();
            if(getIn != null)
            {
                getIn.SetTarget(m_Car);

            }
        }
    }

    public VehicleInfo Get()
    {
        return m_Car;
    }
}
