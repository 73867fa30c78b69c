using System;

/// <summary>
/// The life of an object that has none of its own: it is always alive and never changes.
/// </summary>
public class NeutralLifeControl : ILife
{
    public ValueInfo HealthPoints { get; set; }
    public ValueInfo ArmorPoints { get; set; }

    public bool Lived { get { return true; } }

    public event EventHandler<LifeArgs> Change { add { } remove { } }
}
