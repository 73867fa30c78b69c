/*
 * Spaces out saves of StaticData.PD. TrySaveData moves a deadline timeChangeData seconds of
 * unscaled time ahead, and Update calls StaticData.SavePD once that deadline has passed, unless
 * Stop is set. Every EndSavePD event calls TrySaveData, which moves the deadline ahead again.
 */
using UnityEngine;

public class SaveDataController : MonoBehaviour
{
    public static SaveDataController I;
    [SerializeField]
    float timeChangeData = 10;
    bool isChange = false;
    float tempTime = 0;
    private bool stop;
    public bool Stop
    {
        get
        {
            return stop;
        }

        set
        {
            stop = value;
        }
    }

    void OnValidate()
    {
        if (timeChangeData < 0)
        {
            timeChangeData = 10;
        }
    }
    void Awake()
    {
        I = this;
    }
    void Start()
    {
        TrySaveData();
    }
    public static void TrySaveData()
    {
        if (I != null)
        {
            I.tempTime = Time.unscaledTime + I.timeChangeData;
        }
    }

    void OnEnable()
    {
        StaticData.EndSavePD += TrySaveData;
    }
    void OnDisable()
    {
        StaticData.EndSavePD -= TrySaveData;
    }
    void Update()
    {
        if (stop)
            return;
        if (tempTime <= Time.unscaledTime)
        {
            StaticData.SavePD();
        }
    }
}
