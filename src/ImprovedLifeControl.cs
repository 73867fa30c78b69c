/*
 * On Awake, fills the inherited life field from the serialized Life, else from a Life component on
 * the same object, else from a new NeutralLifeControl, so life is set either way.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;
using System.Runtime.CompilerServices;

public class ImprovedLifeControl : LifeControl
{
    [SerializeField]
    private Life localLife;
    private void Awake()
    {
        if (localLife == null)
        {
            localLife = GetComponent<Life>();
        }

        if (localLife == null)
        {
            life = new NeutralLifeControl();
        }
        else
        {
            life = localLife;
        }
    }
}
