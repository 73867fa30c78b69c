/*
 * A scene-level test switch. When m_TestMode is off, the object destroys itself in Awake.
 * Otherwise it registers itself as the static instance that Can and IsMissionTest read, sets the
 * FPS counter's destroyOnStart, and can add money in Start.
 */
using UnityEngine;

public class MainTestPanel : MonoBehaviour
{
    [SerializeField] private bool m_TestMode;
    [SerializeField] private int m_CountMoney = 100000;

    [SerializeField] private bool m_MissionTest;

    [SerializeField] private bool m_AddMoneyOnStart;

    [SerializeField] private bool m_ShowFPS = true;
    [SerializeField] private FPSCounter m_FPSUI;

    private static MainTestPanel I;

    public static bool Can
    {
        // Unity's overloaded null comparison also treats a destroyed instance as null.
        get { return I != null && I.gameObject != null; }
    }

    public static bool IsMissionTest
    {
        // Both flags must be set. m_MissionTest alone gives false.
        get { return Can && I.m_MissionTest && I.m_TestMode; }
    }

    void Awake()
    {
        if (!m_TestMode)
        {
            Destroy(gameObject);
            return;
        }

        I = this;

        m_FPSUI.destroyOnStart = !m_ShowFPS;
    }

    void Start()
    {
        if (m_AddMoneyOnStart)
        {
            // Runs once, after every Awake, and needs PlayerController.I to exist by then.
            PlayerController.I.ControlCurrency.Money += m_CountMoney;
        }
    }
}
