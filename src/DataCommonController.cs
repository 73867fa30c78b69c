/*
 * A component whose Awake is empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class DataCommonController : MonoBehaviour
{
    void Awake()
    {
    }
}
