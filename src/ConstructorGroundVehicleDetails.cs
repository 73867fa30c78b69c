/*
 * At Start, copies inspector seat and color settings onto the GroundVehDetails of the object a
 * sibling spawner component returns.
 */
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
		IInstanceGetObject<GameObject> spawner = GetComponent<IInstanceGetObject<GameObject>>();
		if (spawner != null)
		{
			GroundVehDetails vehicleDetails = spawner.Get().GetComponent<GroundVehDetails>();
			if (vehicleDetails != null)
			{
				vehicleDetails.BlockSeat = BlockSeat;
				vehicleDetails.IsSpecialColor = isSpecialColor;
				// The index is copied only when flagged; otherwise the target keeps its own index.
				if (isSpecialColor)
				{
					vehicleDetails.SpecialColor = specialColor;
				}
			}
		}
	}
}
