using UnityEngine;

public class VisibilityChecker : MonoBehaviour
{
    
    // Проверка зоны видимости объекта.
    public static bool CheckVisiblePlayer(Transform target, Vector3 dir, GameObject playerOrCar, float angle, float distance, int layer, string tag, string componentName)
    {
        // Видимо ли нам?
        bool hit = false;

        // Если враг в зоне видимости
        if (IsVisible(target, dir, angle, distance, componentName)) 
        {
            // Пускаем луч, от текущей позиции к цели
            Vector3 direction = dir - target.position;
            Ray ray = new Ray(target.position, direction);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, distance))
            {
                // Видим ли мы в прямой видимости объект с указанным тэгом и компонентом живучести
                if (raycastHit.collider.gameObject.CompareTag(tag) && raycastHit.collider.GetComponentInChildren<Healther>().isLived) 
                {
                    hit = true;
                }
            }
        }
        return hit;
    }

    /// <summary>
    /// Same as CheckVisiblePlayer, but the hit collider needs a CarLife with Life above zero.
    /// </summary>
    public static bool CheckVisibleCar(Transform target, Vector3 dir, GameObject carObject, float angle, float distance, int layer, string tag, string componentName)
    {
        // Видимо ли нам?
        bool hit = false;

        // Если цель в зоне видимости
        if (IsVisible(target, dir, angle, distance, componentName))
        {
            // Пускаем луч, от текущей позиции к цели
            Vector3 direction = dir - target.position;
            Ray ray = new Ray(target.position, direction);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, distance))
            {
                // Видим ли мы в прямой видимости объект с указанным тэгом и компонентом живучести
                if (raycastHit.collider.gameObject.CompareTag(tag) && raycastHit.collider.GetComponentInChildren<CarLife>().Life > 0f)
                {
                    hit = true;
                }
            }
        }
        return hit;
    }

    // Входит ли объект в зону видимости
    public static bool IsVisible(Transform character, Vector3 target, float MaximumViewingAngle , float distance, string layerName)
    {
        bool hitting = false;
        if (null != character)
        {
            
            // Расстояние до цели в квадрате меньше либо равно distance^2
            if ((character.position-target).sqrMagnitude <= distance*distance)
            {
                // Направление от точки к цели
                Vector3 direction = target - character.position;
                Ray ray = new Ray(character.position, direction);
                RaycastHit hit;

                // Луч до цели на всех слоях кроме layerName
                if (!Physics.Raycast(ray, out hit, direction.magnitude, ~(1 << LayerMask.NameToLayer(layerName))))
                {
                    // Сравниваем углы: Дуга в градусах между вектором forward и вектором к Цели
                    float vMod = Vector3.Dot(character.forward, direction.normalized);
                    // A dot of 1 or more skips Acos, which returns NaN above 1. A dot of 0.5 gives
                    // 60 degrees, measured from forward, so the cone is twice MaximumViewingAngle
                    // wide.
                    if (vMod < 1f)
                    {
                        float angle = Mathf.Acos(vMod);
                        float angleDg = angle * 57.29578f;  // Количество градусов в одном радиане.
                        hitting = (angleDg <= MaximumViewingAngle);

                    } else
                    {
                        hitting = true;
                    }

                }
            }
        }

        return hitting;
    }
}
