/*
 * Drives a UI Slider with raw or normalized values and toggles its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISlider : ActivityTemplate
{
    public Slider Slider;
    GameObject go;

    public void Active(bool state)
    {
        if (Slider == null) return;
        if (go == null) go = Slider.gameObject;
        if (go.activeSelf != state)
            go.SetActive(state);
    }

    public void Set(float value) => Slider.value = value;
    /// <summary>
    /// Near-zero max gives 0; Set(3f, 4f) gives 0.75.
    /// </summary>
    public void Set(float val, float max) => Slider.value = max < 0.00001f ? 0 : val / max;
    /// <summary>
    /// The float cast avoids integer division: Set(3, 4) gives 0.75 rather than 0.
    /// </summary>
    public void Set(int val, int max) => Slider.value = max == 0 ? 0 : (float)val / max;
}
