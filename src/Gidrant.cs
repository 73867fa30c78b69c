using UnityEngine;

public class Gidrant : MonoBehaviour {
    public Transform fontan;

    // Update is called once per frame
    void Update () {
        // The hydrant counts as knocked loose once its FixedJoint is gone, whether destroyed or
        // broken by force.
        if (GetComponent<FixedJoint>()==null)
        {
            Instantiate(fontan, transform.position, fontan.rotation);
            // Removing only this script stops a new fountain spawning every frame; the hydrant
            // object stays.
            Destroy(this);
        }
    }
}
