using UnityEngine;

public class PrefabLocalInstance : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
    }

    public void Init(Vector3 position, Vector3 direction)
    {
        
    }

    // Update is called once per frame
    void Update ()
    {
        
    }
}
