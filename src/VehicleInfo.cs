/*
 * Base component for vehicles. Awake builds a new ID whose Type comes from VehicleType, and caches
 * the transform, parent, Rigidbody and the VehicleDetails and VehicleLife components. If a
 * GtaStyleCarController is present, Awake also saves its steering values and hooks the passenger
 * delegates so those values are written back. Subclasses that override Awake must call base.Awake,
 * or none of this setup happens.
 */
using UnityEngine;

public abstract class VehicleInfo : MonoBehaviour
{
    /// <summary>
    /// Awake replaces any serialized value and sets only ID.Type here.
    /// </summary>
    [HideInInspector] [SerializeField] public IdentifierClass ID;
    
    [HideInInspector] public Transform TF;
    [HideInInspector] public Transform Parent;
    [HideInInspector] public GameObject GO;
    [HideInInspector] public Rigidbody RB;
    [HideInInspector] public VehicleDetails DetailsVehicle;
    [HideInInspector] public VehicleLife LifeControlVehicle;

    public CategoryVehicle VehicleType;
    
    /// <summary>
    /// Public delegate fields; other code invokes them when a passenger gets in or out, and Awake
    /// adds the handlers.
    /// </summary>
    public System.Action<VisualGetInCar> VechicleAddPass;
    public System.Action<VisualGetInCar> VechicleRemovePass;
    
    private OldParametrs OldParametr;
    GtaStyleCarController GtaController;
    /// <summary>
    /// Snapshot of the controller's steering values taken in Awake, used to undo later changes.
    /// </summary>
    private struct OldParametrs
    {
        public float SteerAngle;
        public float HightSpeedAngle;
        public float HighSpeedAngleAt;
        public float MinSpeedMaxSteer;
        public bool CanControl;
    }

    /// <summary>
    /// True only if both category and kind match, e.g. (0, 5) fails for Type 0 with ID 4.
    /// </summary>
    public bool CheckID(int category, int kind)
    {
        return ID.Type == category && ID.ID == kind;
    }
    
    protected virtual void Awake()
    {
        ID = new IdentifierClass();
        ID.Type = (int)VehicleType;
        
        TF = transform;
        Parent = TF.parent;
        GO = gameObject;
        RB = GetComponent<Rigidbody>();
        DetailsVehicle = GetComponent<VehicleDetails>();
        // DetailsVehicle shares this same ID object; Awake throws if VehicleDetails is missing.
        DetailsVehicle.ID = ID;
        LifeControlVehicle = GetComponent<VehicleLife>();
        GtaController = GetComponent<GtaStyleCarController>();
        // With no controller there is no snapshot, and both passenger handlers do nothing.
        if (GtaController != null)
        {
            OldParametr = new OldParametrs
            {
                SteerAngle = GtaController.steerAngle,
                HightSpeedAngle = GtaController.highspeedsteerAngle,
                HighSpeedAngleAt = GtaController.highspeedsteerAngleAtspeed,
                MinSpeedMaxSteer = GtaController.minspeedMaxSteerAngle,
                CanControl = GtaController.DontTouchCurSteerAngle
            };
        }
        VechicleAddPass += PassInCar;
        VechicleRemovePass += PassOutCar;
    }

    private void PassInCar(VisualGetInCar man)
    {
        // Restores only when the passenger is the player's own transform.
        if(GtaController != null && man.transform == PlayerController.I.PlayerTarget.TF)
        {
            GtaController.steerAngle = OldParametr.SteerAngle;
            GtaController.highspeedsteerAngle = OldParametr.HightSpeedAngle;
            GtaController.highspeedsteerAngleAtspeed = OldParametr.HighSpeedAngleAt;
            GtaController.minspeedMaxSteerAngle = OldParametr.MinSpeedMaxSteer;
            GtaController.DontTouchCurSteerAngle = OldParametr.CanControl;
        }
    }
    private void PassOutCar(VisualGetInCar man)
    {
        // Leaving restores the values for any passenger, not only the player.
        if(GtaController != null)
        {
            GtaController.steerAngle = OldParametr.SteerAngle;
            GtaController.highspeedsteerAngle = OldParametr.HightSpeedAngle;
            GtaController.highspeedsteerAngleAtspeed = OldParametr.HighSpeedAngleAt;
            GtaController.minspeedMaxSteerAngle = OldParametr.MinSpeedMaxSteer;
            GtaController.DontTouchCurSteerAngle = OldParametr.CanControl;
        }
    }


}
