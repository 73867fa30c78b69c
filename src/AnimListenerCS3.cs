/*
 * Holds a CutScene_3 reference and exposes two empty parameterless methods.
 */
using UnityEngine;

public class AnimListenerCS3 : MonoBehaviour
{
    public CutScene_3 scene;

    public void StartPart2() { }
    public void EndCutscene() { }
}
