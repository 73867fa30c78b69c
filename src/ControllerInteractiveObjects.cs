/*
 * Active passes the state on to GarageController when one exists. AAAAAAAAAAAAAAxk switches on
 * every object in InteractiveObjs.
 */
using UnityEngine;

public class ControllerInteractiveObjects : MonoBehaviour {
    /// <summary>
    /// Синглтон
    /// </summary>
    public static ControllerInteractiveObjects I;

    [SerializeField]
    private GameObject[] InteractiveObjs;

    /// <summary>
    /// Заполняем синглтон
    /// </summary>
    void Awake() {
        I = this;
    }

    public void Active(bool state) {
        if (GarageController.I != null) {
            GarageController.I.Active(state);
        }
    }

    public void AAAAAAAAAAAAAAxk() {
        for (int i = 0; i < InteractiveObjs.Length; i++) {
            InteractiveObjs[i].SetActive(true);
        }
    }
}
