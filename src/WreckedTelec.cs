using UnityEngine;

public class WreckedTelec : MonoBehaviour
{
	public GameObject Crushed;

	/// <summary>
	/// Places Crushed 0.94 units above this object with the same rotation, as a sibling.
	/// </summary>
	public void SpawnCrushed()
	{
		Vector3 vector =  base.transform.position;
		vector.y += 0.94f;
		GameObject gameObject = Object.Instantiate( Crushed, vector,  base.transform.rotation);
		gameObject.transform.SetParent( base.transform.parent);
	}
}
