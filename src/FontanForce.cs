using UnityEngine;

/// <summary>
/// Has no behaviour; both callbacks are empty.
/// </summary>
public class FontanForce : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	void FixedUpdate () {

    }
}
