/*
 * Shows or hides a hint panel and sets its text; Activity reports true when the panel is enabled
 * and false when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HintPanel : MonoBehaviour
{
    [SerializeField]
    private Text HintText;
    [SerializeField]
    private Sprite acceptSprite;
    [SerializeField]
    private Sprite cancelSprite;

    public event Action<bool> Activity;

    public void Active(bool status) {
        gameObject.SetActive(status);
    }


    public void setHintText(string text)
    {
        // Setting text without an assigned Text does nothing.
        if (HintText != null)
        {
            HintText.text = text;
        }
    }

    void OnEnable()
    {
        if (Activity != null)
        {
            Activity(true);
        }
    }
    void OnDisable()
    {
        if (Activity != null)
        {
            Activity(false);
        }
    }
}
