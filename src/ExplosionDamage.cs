using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// наносит урон от взрыва персонажам и машинам в радиусе, трясет камеру игрока
/// </summary>
public class ExplosionDamage : MonoBehaviour
{

    /// <summary>
    /// слои, для получения урона
    /// </summary>
    public static int DamageMask = 1879052288;

    /// <summary>
    /// дистанция полного задания, игроку
    /// </summary>
    public float RadiusDamage = 10;
    /// <summary>
    /// минимальная дистанция задания урона, после нее уже наносится максимальный урон, игроку
    /// </summary>
    public float MinRadiusDamage = 2;
    /// <summary>
    /// получает ли игрок полный урон, т.е. если определенный процент отнимит у него полное количество ХП, то это произойдет
    /// </summary>
    public bool UseMaxDmgForChar = false;
    /// <summary>
    /// дистанция действия тряски
    /// </summary>
    public float RadiusShake = 30;
    /// <summary>
    /// получает ли машина полный урон
    /// </summary>
    public bool UseMaxDmgForCar = true;
    /// <summary>
    /// максимальный урон
    /// </summary>
    public float MaxDamage = 100;

    /// <summary>
    /// Shared by all explosions. Its size is set by the first query, and it is replaced by a larger
    /// array whenever a query fills it completely.
    /// </summary>
    private static Collider[] cachedColliders;

    private void OnEnable()
    {
        StartCoroutine(AfterPhysicObjectUpdate());
    }

    /// <summary>
    /// необыодимо обновить физику объектов перед физ.взрывом  
    /// </summary>
    /// <returns></returns>
    IEnumerator AfterPhysicObjectUpdate()
    {
        // Waiting one frame puts the overlap query after the frame in which the explosion was
        // enabled.
        yield return null;
        CalculateEnabled();
    }

    /// <summary>
    /// Distance damage: dist is clamped up to MinRadiusDamage. Example: with RadiusDamage 10,
    /// MinRadiusDamage 2 and Health 100, reverse is 1/8. At dist 6 the damage is 100*4/8 = 50. At
    /// dist 2 or closer it is the full 100.
    /// </summary>
    public void CalculateEnabled()
    {
        Vector3 cachTrans = transform.position;

        int findCount = 0;
        if (cachedColliders == null)
        {
            cachedColliders = Physics.OverlapSphere(cachTrans, RadiusDamage, DamageMask);
            findCount = cachedColliders.Length;
        }
        else
        {
            // A result equal to the buffer length may mean some hits were dropped, so the query is
            // repeated with allocation.
            findCount = Physics.OverlapSphereNonAlloc(cachTrans, RadiusShake, cachedColliders, DamageMask);
            if (cachedColliders.Length == findCount)
            {
                cachedColliders = Physics.OverlapSphere(cachTrans, RadiusShake, DamageMask);
                findCount = cachedColliders.Length;
            }
        }

        // RadiusDamage must be greater than MinRadiusDamage, or this divides by zero or turns
        // negative.
        float reverse = 1 / (RadiusDamage - MinRadiusDamage);
        for (int i = 0; i < findCount; i++)
        {
            Collider col = cachedColliders[i];
            Healther tmpHealth = col.GetComponent<Healther>();
            if (tmpHealth != null)
            {
                float varRadiusDamage = Mathf.Clamp(RadiusDamage, 1, float.MaxValue);
                float dist = (col.transform.position - cachTrans).magnitude;
                if (dist < varRadiusDamage) //не выходим за границы
                {
                    if (dist - MinRadiusDamage < 0)
                        dist = MinRadiusDamage;
                    // The damage scales with the target's current Health, not its maximum. The
                    // cast to int truncates.
                    int tmpDamage = (int)(tmpHealth.Health * (varRadiusDamage - dist) * reverse);
                    if (UseMaxDmgForChar && tmpDamage >= MaxDamage) //если нужно полный урон
                        tmpDamage = (int)MaxDamage;
                    tmpHealth.SetDamage(tmpDamage, false, null, null);


                    //поставим на ноги игрока, если он упал в партер
                    CharacterInfo tmpInfo = tmpHealth.GetComponent<CharacterInfo>();
                    if (tmpInfo && tmpInfo.MoveControl)
                        tmpInfo.MoveControl.SetFallState(CharacterFallState.FallBack);
                }
                // Because of this continue, an object with a Healther is never damaged again as a
                // CarLife.
                continue;
            }
            CarLife tmpLife = col.GetComponent<CarLife>();
            if (tmpLife != null)
            {
                float varRadiusDamage = Mathf.Clamp(RadiusDamage, 1, float.MaxValue);
                float dist = (col.transform.position - cachTrans).magnitude;
                if (dist < varRadiusDamage) //не выходим за границы
                {
                    if (dist - MinRadiusDamage < 0)
                        dist = MinRadiusDamage;
                    // Cars are scaled by MaxLifes instead, and the damage stays a float.
                    float tmpDamage = tmpLife.MaxLifes * (varRadiusDamage - dist) * reverse;
                    if (UseMaxDmgForCar && tmpDamage >= MaxDamage) //если нужно полный урон
                        tmpDamage = MaxDamage;
                    tmpLife.SetDamage(tmpDamage);
                }
            }
        }
        //эффект
        float d = (Player.CurrentObjectPlayerControl.position - transform.position).magnitude;
        // Shake depends only on the player's distance, not on whether the player was hit.
        if (d <= RadiusShake)
            FreeLookCam.I.AddShakeAmount(0.4f, .2f);
    }
}
