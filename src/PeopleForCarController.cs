/*
 * Hands out pedestrian objects to ride as vehicle passengers and takes them back. Returned ones
 * stay inactive in a free list and are reused before new walkers are asked for from
 * WalkerMetaController. passengersInUse counts handed-out objects minus returned ones, and a new
 * walker is only requested while that count is below MaxPassengers. A separate disposal method
 * removes a passenger for good: it offers police and army townspeople to the police controller and
 * destroys everything else after two seconds.
 */
using UnityEngine;

/// <summary>
/// Использует WalkerMetaController для получения пешеходов.
/// Управляет пешеходами, которые садятся в машины для езды, и освобождает их из машин.
/// </summary>
public class PeopleForCarController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is only valid once this component has awakened.
    /// </summary>
    public static PeopleForCarController Instance;
    public int MaxPassengers = 25;

    System.Collections.Generic.List<GameObject> usedPassengers;
    System.Collections.Generic.List<GameObject> freePassengers;
    int passengersInUse;
    Transform poolRoot;

    private void Awake()
    {
        Instance = this;
        usedPassengers = new System.Collections.Generic.List<GameObject>(MaxPassengers);
        freePassengers = new System.Collections.Generic.List<GameObject>(MaxPassengers);

        poolRoot = new GameObject().transform;
        poolRoot.name = "PASSENGERS_POOL";
    }

    GameObject GetNewWalker()
    {
        return WalkerMetaController.I.GetWalker();
    }

    /// <summary>
    /// Returns true with an active passenger, or false with null. A pooled entry is taken first; if
    /// it was destroyed after being returned, a new walker replaces it.
    /// </summary>
    public bool AAAAAAAAAAAAAAAAAAAAki(out GameObject passenger)
    {
        passenger = null;
        if (freePassengers != null && freePassengers.Count > 0)
        {
            passenger = freePassengers[0];
            freePassengers.RemoveAt(0);

            if (passenger != null)
                passenger.SetActive(true);
            else
                passenger = GetNewWalker();

            passengersInUse++;
            return true;
        }
        else
        {
            // With the pool empty, a new walker is requested only while fewer than MaxPassengers
            // are out. With 25 out and the default limit of 25, false is returned.
            if (passengersInUse < MaxPassengers)
            {
                passenger = GetNewWalker();
                if (passenger != null)
                    passenger.SetActive(true);
                else
                    return false;
                passengersInUse++;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The player object is never pooled. Any other object is deactivated and added to the end of
    /// the free list, so objects are reused in the order they came back.
    /// </summary>
    public void AAAAAAAAAAAAAAAAAAvl(GameObject passenger)
    {
        if (passenger == Player.Info.GO)
            return;

        freePassengers.Add(passenger);
        passenger.SetActive(false);
        passengersInUse--;
    }

    /// <summary>
    /// A null passenger does nothing. A townsperson goes to the police controller under the Army or
    /// Police walker type and is destroyed after 2 seconds only if the controller refuses it.
    /// Objects without that component are always destroyed after 2 seconds.
    /// </summary>
    public void AAAAAAAAAAAAAAAwg(GameObject passenger)
    {
        if (passenger != null)
        {
            NPC_HumanAI_Townspeople TNP = passenger.GetComponent<NPC_HumanAI_Townspeople>();

            if (TNP != null)
            {
                if (TNP.IsArmy)
                {
                    if (!(PrilaVan.FMPoliceController.DespawnPoliceman (PrilaVan.FMPoliceController.PoliceWalkerType.Army, passenger.GetComponent<WalkerController>())))
                        Destroy(passenger, 2f);
                }
                else
                {
                    if (!(PrilaVan.FMPoliceController.DespawnPoliceman (PrilaVan.FMPoliceController.PoliceWalkerType.Police, passenger.GetComponent<WalkerController>())))
                        Destroy(passenger, 2f);
                }
            }
            else
            {
                Destroy(passenger, 2f);
            }
        }
    }
}
