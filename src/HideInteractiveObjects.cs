using UnityEngine;

public class HideInteractiveObjects : MonoBehaviour {
    public static HideInteractiveObjects I;
    public static bool Can {
        get {
            return I != null && I.gameObject != null;
        }
    }

    private void Awake() {
        // The last instance to wake replaces any earlier one.
        I = this;
    }

    public void AAAAAAAAAAAAAAAAAwy(bool state) {
    }
}
