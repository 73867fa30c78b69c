/*
 * Motorcycle vehicle that, on Awake, takes its ID number and name from Kind and links its sibling
 * motorcycle controller.
 */
using System;
using UnityEngine;

public sealed class MotoInfo : GroundVehicle
{
    [NonSerialized]
    [HideInInspector]
    public RMCRealisticMotorcycleController Controller;

    //Параметр типа мотоцикла
    public MotoKinds Kind;
    protected override void Awake()
    {
        base.Awake();
        ID.ID = (int)Kind;
        ID.Name = Kind.ToString();
        linkToController = Controller = GetComponent<RMCRealisticMotorcycleController>(); 
    }
}
