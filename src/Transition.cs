using UnityEngine;

/// <summary>
/// A timed passage from one state to the next: Start begins it (OnStart), Update completes it
/// once its time has run (Complete), Cancel breaks it off (Break).
/// </summary>
public abstract class Transition
{
    private float duration;
    private float elapsed;
    private bool active;

    /// <summary>
    /// A transition of zero time completes at once, so the new state is current on return.
    /// </summary>
    public void Start(float time)
    {
        duration = time;
        elapsed = 0;
        active = true;
        OnStart();
        if (duration <= 0)
        {
            active = false;
            Complete();
        }
    }

    public void Update()
    {
        if (!active)
            return;
        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            active = false;
            Complete();
        }
    }

    public void Cancel()
    {
        if (!active)
            return;
        active = false;
        Break();
    }

    protected abstract void OnStart();

    public abstract void Complete();

    public abstract void Break();
}
