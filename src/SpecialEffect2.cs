/*
 * Adds Play and a parameterless Init overload, both with empty bodies.
 */
using UnityEngine;

public class SpecialEffect2 : PrefabLocalInstance
{
    public void Play()
    {
    }

    public void Init()
    {
        
    }
}
