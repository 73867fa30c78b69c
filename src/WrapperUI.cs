/*
 * A component declaring only a private constant SetWidthHeight equal to 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class WrapperUI : MonoBehaviour
{
    const int SetWidthHeight = 5;
}
