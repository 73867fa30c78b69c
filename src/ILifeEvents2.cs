/*
 * Action-based life events: OnDeath passes a GameObject, and OnResurrection passes nothing.
 */
using System;
using UnityEngine;

public interface ILifeEvents2
{
    event Action<GameObject> OnDeath;
    event Action OnResurrection;
}
