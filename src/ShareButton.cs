/*
 * Hides its own game object as soon as it wakes, and its button action performs nothing.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class ShareButton : MonoBehaviour {
    void Awake()
    {
        this.gameObject.SetActive(false);
    }

    // обработка нажатия на кнопку
    [Obfuscator.Attribute.DoNotRename]
    public void DoAction()
    {
    }
}
