/*
 * Publishes the player through static fields: Info, and the transform currently under control,
 * whose position is copied to CurrentPosition every frame. Entering a vehicle switches the
 * controlled transform to the vehicle. Leaving switches it back and re-parents the character to
 * the parent saved in Awake. The static Active event reports enable and disable, and two
 * context-menu entries add weapon ammo and clothing.
 */
using UnityEngine;
using System;

public class Player : MonoBehaviour
{
    public static CharacterInfo Info;
    public static Transform CurrentObjectPlayerControl;
    private Transform parent;
    public static Vector3 CurrentPosition;

    public static event Action<bool> Active;

    [ContextMenu("AddDecider")]
    void AddDecider()
    {
        if (PlayerController.I == null)
            return; 

        CharacterInventory inventoryComponent = PlayerController.I.PlayerTarget.Inventory;

        if (inventoryComponent != null)
        {
            PlayerController.I.ControlWeapon.AddAmmo(WeaponsKinds.Decider, 3000);
            PlayerController.I.ControlWeapon.SelectWeapon(WeaponsKinds.Decider);
        }
    }

    void Awake()
    {
        Info = GetComponent<CharacterInfo>();
        
        CurrentObjectPlayerControl = Info.TF;
        // The original parent is saved so OutOfVehicle can restore it after a vehicle changes the
        // hierarchy.
        parent = CurrentObjectPlayerControl.parent;
    }
    
    void OnEnable()
    {
        if (Active != null) 
            Active(true);
    }
    
    void OnDisable()
    {
        if (Active != null) 
            Active(false);
    }

    void Start()
    {
        // Vehicle events are subscribed only when the character has car control.
        if (Info.GetCarControl != null)
        {
            Info.GetCarControl.InVehicle += IntoVehicle;
            Info.GetCarControl.OutVehicle += OutOfVehicle;
        }

        
    }

    [ContextMenu("Worker")]
    void Worker()
    {
        Info.Inventory.Clothes.AddAndWearCloth(ClothKinds.Worker);
    }

    void Update()
    {
        UpdateCurrentPosition();
    }

    void UpdateCurrentPosition()
    {
        if (CurrentObjectPlayerControl == null)
        {
            return;
        }
        
        CurrentPosition = CurrentObjectPlayerControl.position;
    }

    void OnDestroy()
    {
        // Active is static, so this removes the subscribers of every Player instance.
        Active = null;
    }

    void IntoVehicle(VehicleInfo vehicle)
    {
        if (vehicle != null)
        { 
            // A null vehicle leaves control on the current transform.
            CurrentObjectPlayerControl = vehicle.TF;
        }
    }

    void OutOfVehicle(VehicleInfo vehicle)
    {
        CurrentObjectPlayerControl = Info.TF;
        Info.TF.SetParent(parent);
    }
}
