/*
 * Relays the sibling Healther's death to the inspector-wired OnDeath UnityEvent, and offers
 * DisableAfter to hide the object after a delay.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class NPCAlfterDeadAction : MonoBehaviour
{
    private Healther healther;
    public UnityEvent OnDeath;

    private void Awake()
    {
        healther = GetComponent<Healther>();
        // Without a Healther, OnDeath never fires.
        if (healther != null) healther.OnDeath += HandleDeath;
    }

    private void HandleDeath(GameObject deadObject)
    {
        if (OnDeath != null) OnDeath.Invoke();
    }

    public void DisableAfter(float delay)
    {
        StartCoroutine(DisableRoutine(delay));
    }

    IEnumerator DisableRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }
}
