using UnityEngine;

/// <summary>
/// A component that keeps a life (health and armor) for its object.
/// </summary>
public abstract class LifeControl : MonoBehaviour
{
    protected ILife life;
}
