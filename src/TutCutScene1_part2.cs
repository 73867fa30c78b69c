using PrilaVan;
using UnityEngine;

/// <summary>
/// Holds no logic yet; Start and Update are empty, so adding it to a scene changes nothing.
/// </summary>
public class TutCutScene1_part2 : MonoBehaviour
{
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
