using UnityEngine;

public abstract class FreeMonoBehaviourTemplate : MonoBehaviour
{
    // отслеживает был ли вызван OnEnable до вызова Start
    private bool isInit = false;

    // вызывается из Awake()
    protected virtual void InitAwake()
    {

    }

    // вызывается из Start()
    protected virtual void InitStart()
    {

    }

    // вызывается из OnEnable() только если удовлетворятся условие isInit == true
    protected virtual void SetEnable()
    {

    }

    // вызывается из OnDisable()
    protected virtual void SetDisable()
    {

    }

    private void Awake()
    {
        InitAwake();
    }

    private void OnEnable()
    {
        // The first OnEnable runs before Start, so SetEnable fires only on re-enables.
        if (isInit) // объект повторно стал видимым
            SetEnable();
    }

    private void Start()
    {
        InitStart();
        // Set after InitStart, so an enable triggered inside InitStart does not call SetEnable.
        isInit = true;
    }

    /// <summary>
    /// Runs even before Start, so SetDisable can fire without prior InitStart.
    /// </summary>
    private void OnDisable()
    {
        SetDisable();
    }
}
