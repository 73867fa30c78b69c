/*
 * Empty MonoBehaviour that also runs in edit mode; adds no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorLaneController : MonoBehaviour
{
}
