using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player once for consent to personalised adverts and keeps the answer in the prefs
/// ("GDPR": 1 given, 0 refused, -1 not asked yet). FirstSetGDPR tells the listeners that an answer
/// is there: at Start when one was kept from before, else when the player answers in the window.
/// </summary>
public class HandlerGDPR : MonoBehaviour
{
    private const string Key = "GDPR";

    public GameObject Window;
    public Button Accept;
    public Button Decline;

    public event Action FirstSetGDPR;

    public static int GDPR { get { return PlayerPrefs.GetInt(Key, -1); } }

    private void Start()
    {
        if (GDPR != -1)
        {
            Window.SetActive(false);
            if (FirstSetGDPR != null) FirstSetGDPR();
            return;
        }
        Accept.onClick.AddListener(() => SetGDPR(1));
        Decline.onClick.AddListener(() => SetGDPR(0));
        Window.SetActive(true);
    }

    public void SetGDPR(int value)
    {
        PlayerPrefs.SetInt(Key, value);
        PlayerPrefs.Save();
        Window.SetActive(false);
        if (FirstSetGDPR != null) FirstSetGDPR();
    }
}
