/*
 * Spins its object at 180 degrees per second on unscaled time, so it keeps turning while the game
 * is paused; GoLoading shows or hides it.
 */
using UnityEngine;

public class IndicatorLoading : MonoBehaviour
{
    bool _goLoading;

    public bool GoLoading {
        set {
            _goLoading = value;
            gameObject.SetActive(_goLoading);
        }
    }

    void Update()
    {
        transform.Rotate(0, 0, 180 * Time.unscaledDeltaTime);
    }
}
