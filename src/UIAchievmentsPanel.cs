using UnityEngine;

/// <summary>
/// Both callbacks are empty, so the component adds no runtime behaviour.
/// </summary>
public class UIAchievmentsPanel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
