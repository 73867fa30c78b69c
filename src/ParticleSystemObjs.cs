/*
 * Resolves the AutoDeactiveOrDestroyParticleSystem under GO, inactive children included, and
 * forwards activation to it once Init has run; a null GO or missing component makes SetActive do
 * nothing.
 */
using UnityEngine;

[System.Serializable]
public class ParticleSystemObjs
{
    public GameObject GO;
    private AutoDeactiveOrDestroyParticleSystem psControl;
    private bool IsInit;

    public void Init()
    {
        if(GO == null)
        {
            return;
        }
        psControl = GO.GetComponentInChildren<AutoDeactiveOrDestroyParticleSystem>(true);
        IsInit = true;
    }

    public void SetActive(bool state)
    {
        if(IsInit && psControl != null)
        {
            psControl.SetActive(state);
        }
    }
}
