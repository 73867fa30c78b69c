/*
 * Opens the app's store listing for rating, choosing the Android or iOS page from the runtime
 * platform.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;


public class RateButton : MonoBehaviour {

    void Awake()
    {
        this.gameObject.SetActive(true);
    }

    // обработка нажатия на кнопку
    [Obfuscator.Attribute.DoNotRename]
    public void DoAction()
    {
        // Editor, desktop and other platforms match neither branch, so pressing the button there
        // does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            // для андроида
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // для iOS
            Application.OpenURL("https://itunes.apple.com/app/racing-game/id0000000000");
        }
    }
}
