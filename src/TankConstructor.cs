/*
 * On Start, copies the local rotation of a reference transform onto a child named m_PivotTower
 * inside the GameObject returned by a sibling IInstanceGetObject component.
 */
using UnityEngine;

public class TankConstructor : MonoBehaviour
{
    [SerializeField] bool IsLog;
    [SerializeField] [Tooltip("В локальных координатах")]
        Transform m_RotationTower;
    /// <summary>
    /// When false, Start leaves the turret rotation unchanged.
    /// </summary>
    [SerializeField] bool m_SetRotationTowerOnSpawn;

    [SerializeField] string m_PivotTower = "Pivot";

    private void Start()
    {
        SetTurretRotation();
    }

    private void SetTurretRotation()
    {
        // Exits when disabled or with no reference; a missing component, instance or child below
        // also ends silently.
        if (!m_SetRotationTowerOnSpawn || m_RotationTower == null)
        {
            return;
        }

        if (m_SetRotationTowerOnSpawn)
        {
            var instanceGetObject = GetComponent<IInstanceGetObject<GameObject>>();
            if (instanceGetObject != null)
            {
                var tankInstance = instanceGetObject.Get();
                if (tankInstance != null)
                {
                    var tower = tankInstance.transform.Find(m_PivotTower, true);
                    if (tower != null)
                    {
                        // Only local rotation is copied, so the result is relative to the pivot's
                        // parent.
                        tower.localRotation = m_RotationTower.localRotation;
                    }
                }
            }
        }
    }
}
