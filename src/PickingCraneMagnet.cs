/*
 * Passes Box-tagged trigger hits to the crane as cargo and drops the cargo when a joint on this
 * object breaks. If no crane is set, it is found in the parents.
 */
using UnityEngine;

public class PickingCraneMagnet : MonoBehaviour
{
	[SerializeField]
	private PickingCrane crane;

	private void Start()
	{
		if (crane == null)
		{
			crane = transform.GetComponentInParent<PickingCrane>();
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (!col.CompareTag("Box"))
			return;
		crane.AddCargo(col.GetComponentInParent<Rigidbody>());
	}

	private void OnJointBreak(float breakForce)
	{
		crane.Drop();
	}
}
