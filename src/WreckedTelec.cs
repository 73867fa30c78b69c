/*
 * Spawns the Crushed prefab 0.94 units above this object with the same rotation, as a sibling
 * under the same parent.
 */
using UnityEngine;

public class WreckedTelec : MonoBehaviour
{
	public GameObject Crushed;

	public void SpawnCrushed()
	{
		Vector3 position =  base.transform.position;
		position.y += 0.94f;
		GameObject spawned = Object.Instantiate( Crushed, position,  base.transform.rotation);
		spawned.transform.SetParent( base.transform.parent);
	}
}
