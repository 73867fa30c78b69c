using UnityEngine;

/// <summary>
/// Turns its object round the vertical axis on the spot, e.g. the model shown in the shop's preview.
/// </summary>
public class RotateObjectOnPlace : MonoBehaviour
{
    /// <summary>
    /// Degrees per second.
    /// </summary>
    public float Speed = 30f;

    void Update()
    {
        // Unscaled, so it still turns while Time.timeScale is 0.
        transform.Rotate(0f, Speed * Time.unscaledDeltaTime, 0f);
    }
}
