using System.Collections;
using UnityEngine;

/// <summary>
/// Pickup that destroys itself LifeTime seconds after Burn(true), or at once through InstantBurn.
/// </summary>
public abstract class DropObject : TriggerElement
{
    /// <summary>
    /// Count information
    /// </summary>
    public int Count;
    public float LifeTime = 15f;
    Coroutine burn;
    
    /// <summary>
    /// Burn method by start and stop the coroutine
    /// </summary>
    /// <param name="status">true-Start else Stop</param>
    public void Burn(bool status)
    {
        if (status)
        {
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            // A negative LifeTime keeps the object until it is destroyed some other way.
            if (LifeTime >= 0) burn = StartCoroutine(Wise());
        }
        else
        {
            // Stopping does not clear burn, so a later Burn(false) stops it again.
            if (null != burn) StopCoroutine(burn);
        }
    }

    public void InstantBurn()
    {
        // Stops the timer first so it cannot run on the object being destroyed.
        Burn(false);
        LocalBurn();
    }

    void LocalBurn()
    {
        Destroy(gameObject, 0f);
    }

    void Awake()
    {
        // Set in Awake so the take check exists before any trigger event.
        Conditions = ConditionsTakeDropObject;
    }

    /// <summary>
    /// Return true if can take drop object
    /// </summary>
    /// <param name="sender">Sender for use conditions</param>
    /// <returns></returns>
    protected virtual bool ConditionsTakeDropObject(GameObject sender)
    {
        // By default any non-null sender can take the object.
        return null != sender;//You can use self logic
    }

    IEnumerator Wise()
    {
        yield return new WaitForSeconds(LifeTime);
        LocalBurn();
    }
}
