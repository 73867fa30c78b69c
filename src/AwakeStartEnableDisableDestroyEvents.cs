/*
 * Exposes Unity's lifecycle callbacks as UnityEvents that can be assigned in the inspector. Awake,
 * Start, OnEnable, OnDisable and OnDestroy each invoke their matching event.
 */
using UnityEngine;
using UnityEngine.Events;

public class AwakeStartEnableDisableDestroyEvents : MonoBehaviour
{
  public UnityEvent AwakeEvent;
  public UnityEvent StartEvent;
  public UnityEvent OnEnableEvent;
  public UnityEvent OnDisableEvent;
  public UnityEvent OnDestroyEvent;

  private void Awake()
  {
    // Each handler returns early when its event field is null, so an unassigned event is simply
    // skipped.
    if (AwakeEvent == null)
      return;
    AwakeEvent.Invoke();
  }

  private void Start()
  {
    if (StartEvent == null)
      return;
    StartEvent.Invoke();
  }

  private void OnEnable()
  {
    if (OnEnableEvent == null)
      return;
    OnEnableEvent.Invoke();
  }

  private void OnDisable()
  {
    if (OnDisableEvent == null)
      return;
    OnDisableEvent.Invoke();
  }

  private void OnDestroy()
  {
    if (OnDestroyEvent == null)
      return;
    OnDestroyEvent.Invoke();
  }
}
