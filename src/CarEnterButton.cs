/*
 * Drives a car-enter UI button: its Image swaps between two sprites depending on whether the
 * player is in a car, entering hides the ADS object, and Active toggles the button's own
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarEnterButton : MonoBehaviour
{
    [SerializeField]
    GameObject ADS;
    public Sprite InCar;
    public Sprite OutCar;
    UnityEngine.UI.Image thisImg;
    bool isDestroy;

    public void SetInCar(bool isInCar)
    {
        // In a car the OutCar sprite is shown, otherwise InCar.
        thisImg.sprite = isInCar ? OutCar : InCar;
        if (isInCar)
        {
            ShowAds(false);
        }
    }
    public void ShowAds(bool show)
    {
        if (ADS != null &&
            ADS.activeSelf != show)
        {
            ADS.SetActive(show);
        }
    }

    public void Active(bool state)
    {
        // After OnDestroy has run, Active returns without touching the GameObject.
        if (isDestroy) return;

        if (this.gameObject != null)
        {
            this.gameObject.SetActive(state);
        }
    }

    void OnDestroy()
    {
        isDestroy = true;
    }

    void Awake()
    {
        thisImg = GetComponent<UnityEngine.UI.Image>();
    }
}
