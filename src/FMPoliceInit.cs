/*
 * Finds a ControllerMiscPolice under this object and assigns it to the police controllers,
 * traffic, sound, UI and events components beneath it, then removes itself.
 */
using UnityEngine;

public class FMPoliceInit : MonoBehaviour {
    
    void Awake() {
        // The search includes inactive children, so the shared reference can be found even when
        // its object starts disabled.
        var misc = this.GetComponentInChildren<ControllerMiscPolice>(true);
        
        if (misc == null) {
            return; // bail
        } // if
        
        // Unlike the search above, these searches skip inactive children, which therefore keep
        // their current reference.
        var policeControllers = this.GetComponentsInChildren<PrilaVan.FMPoliceController>(false);
        var policeTraffic     = this.GetComponentsInChildren<PrilaVan.FMPoliceTraffic>(false);
        
        for (var i = 0; i < policeControllers.Length; i++) {
            policeControllers[i].PoliceCntrl = misc;
        } // for
        
        for (var i = 0; i < policeTraffic.Length; i++) {
            policeTraffic[i].PoliceCntrl = misc;
        } // for
        
        
        var uiPolice = this.GetComponentInChildren<ControllerUIPolice>(false);
        var events   = this.GetComponentInChildren<EventsHandlerPolice>(false);
        var sound    = this.GetComponentInChildren<SoundPolice>(false);
        
        if (sound != null) {
            sound.Misc = misc;
        } // if
        
        if (uiPolice != null) {
            uiPolice.Misc = misc;
        } // if
        
        if (events != null) {
            events.Misc = misc;
        } // if
        
        // This removes only this component, not its GameObject. It is reached only when the
        // reference was found.
        Destroy(this);
    }
} // class FMPoliceInit
