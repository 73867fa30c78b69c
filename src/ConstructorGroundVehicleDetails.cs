using UnityEngine;

public class ConstructorGroundVehicleDetails : MonoBehaviour
{
	[SerializeField]
	private bool BlockSeat;

	[SerializeField]
	private bool isSpecialColor;

	[SerializeField]
	private int specialColor;

	private void Start()
	{
		IInstanceGetObject<GameObject> component = GetComponent<IInstanceGetObject<GameObject>>();
		if (component != null)
		{
			GroundVehDetails component2 = component.Get().GetComponent<GroundVehDetails>();
			if (component2 != null)
			{
				// Seat blocking and the colour flag are always copied to the spawned vehicle.
				component2.BlockSeat = BlockSeat;
				component2.IsSpecialColor = isSpecialColor;
				// The colour index is written only when the flag is set, leaving the vehicle's own
				// colour otherwise.
				if (isSpecialColor)
				{
					component2.SpecialColor = specialColor;
				}
			}
		}
	}
}
