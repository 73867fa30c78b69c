/*
 * A component that only tags its GameObject with a CategoryType.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabPanel : MonoBehaviour
{
    public CategoryType PanelType;
}
