/*
 * Gives every mesh under GO that uses mainGO's shared mesh a copy of mainGO's box colliders,
 * replacing any box colliders it had. Get does all the work.
 */
using UnityEngine;

public class AutoBoxCollider : MonoBehaviour {
	public GameObject GO;
	public GameObject mainGO;
	public  void Get () {
		// The true argument includes inactive children.
		MeshFilter[] childes = GO.GetComponentsInChildren<MeshFilter>(true);
		MeshFilter parentMesh = mainGO.GetComponent<MeshFilter>();
		BoxCollider[] _BoxCollider = mainGO.gameObject.GetComponents<BoxCollider>();
		BoxCollider[] _BoxColliders = mainGO.GetComponents<BoxCollider>();
		for (int i = 0; i < childes.Length; i++){
			BoxCollider[] ch_colliders = childes[i].GetComponents<BoxCollider>();
			for(int o = 0; o < ch_colliders.Length; o++){
				// Every child mesh loses its box colliders, matching or not.
				DestroyImmediate(ch_colliders[o]);
			}
			// Meshes match by shared mesh asset reference.
			if(parentMesh.sharedMesh == childes[i].sharedMesh){
				for(int o = 0; o < _BoxColliders.Length; o++){
					// Adds one collider per template collider, so two on mainGO give two on each
					// match.
					BoxCollider spawnCollider = childes[i].gameObject.AddComponent<BoxCollider>();
					spawnCollider.center = _BoxColliders[o].center;
					spawnCollider.size = _BoxColliders[o].size;
				}
			}
		}
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
