/*
 * Colours a vehicle's mesh material, either with a fixed BaseColor or with a colour from the table
 * VehiclesMiscStaticData returns for the vehicle kind. The table colour is picked by Index or at
 * random. The colour is applied in Awake, after which the component destroys itself if
 * SetAndDestroyInAwake is set; otherwise it is applied in Start, and again whenever a colour is
 * set explicitly.
 */
using UnityEngine;

public class RandomVehicleColor : MonoBehaviour
{
    public bool SetAndDestroyInAwake, ConcreteColor, ConcreteIndex;
    public int Index;
    public Color BaseColor = Color.white;
    private MeshRenderer meshRenderer;
    public int ID;
    public CategoryVehicle Category;
    public CarsKinds CarKind;
    public MotoKinds MotoKind;

    void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();

        if (SetAndDestroyInAwake)
        {
            AAAAAAAAAAAAAAAAih();
            Destroy(this);
        }
    }

    void Start()
    {
        AAAAAAAAAAAAAAAAih();
    }

    public void AAAAAAAAAAAAAAAAAAAAg(bool useConcreteColor, Color color)
    {
        // With useConcreteColor false, the stored BaseColor is kept but a table colour is applied.
        if (useConcreteColor)
            BaseColor = color;
        ConcreteColor = useConcreteColor;

        AAAAAAAAAAAAAAAAih();
    }

    public void AAAAAAAAAAAAAAAAih()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null)
            return;

        if (ConcreteColor)
            meshRenderer.material.color = BaseColor;
        else
        {
            // ID follows the car or motorcycle kind; other categories keep the serialized ID.
            switch (Category)
            {
                case CategoryVehicle.CAR:
                    ID = (int)CarKind;
                    break;
                case CategoryVehicle.MOTORCYCLE:
                    ID = (int)MotoKind;
                    break;
            }

            VehiclesMiscStaticData.MiscInformationVehicle IV = VehiclesMiscStaticData.GetIdentifier(0, ID);

            if (IV != null && IV.CountColors > 0)
            {
                if (ConcreteIndex)
                    meshRenderer.material.color = IV.Colors[Index];
                else
                    meshRenderer.material.color = IV.Colors[Random.Range(0, IV.CountColors)];
            }
        }
    }
}
