/*
 * Marks a body part as a separate hit zone with its own damage percentage. The percentage starts
 * from a default chosen by the limb type, and receiver lookups are forwarded to the owner set
 * through Init, which CharacterInfo calls for every limb it finds.
 */
using UnityEngine;

/// <summary>
/// Находится на части тела, обладающий уникальным вычислением урона.
/// </summary>
public class CharacterLimb : MonoBehaviour
{
    public static readonly int CountCharacterLimb;
    private float currentPercentDamage;
    static readonly float[] m_limbPercentDamageDefaults;
    public TypeCharacterLimb Limb;
    IReceiver receiver;
    Collider collider;
    /// <summary>
    /// Кэширование объекта части тела.
    /// </summary>
    [System.NonSerialized, HideInInspector] public GameObject GO;

    /// <summary>
    /// The defaults array has one entry per TypeCharacterLimb value, but only indexes 0 to 6 are
    /// written. The enum therefore needs at least seven values, and any extra ones default to 0.
    /// </summary>
    static CharacterLimb()
    {
        CountCharacterLimb = System.Enum.GetValues(typeof(TypeCharacterLimb)).Length;
        m_limbPercentDamageDefaults = new float[CountCharacterLimb];
        m_limbPercentDamageDefaults[0] = 2;
        m_limbPercentDamageDefaults[1] = 0.1f;
        m_limbPercentDamageDefaults[2] = 0.7f;
        m_limbPercentDamageDefaults[3] = 0.1f;
        m_limbPercentDamageDefaults[4] = 0.5f;
        m_limbPercentDamageDefaults[5] = 1;
        m_limbPercentDamageDefaults[6] = 1.5f;
    }

    public float PercentDamage
    {
        set
        {
            // Negative values are stored as 0.
            currentPercentDamage = (value < 0) ? 0 : value;
        }
        get { return currentPercentDamage; }
    }

    void Awake()
    {
        // Example: a limb whose type has index 2 starts at 0.7. The collider is then made a
        // trigger.
        currentPercentDamage = m_limbPercentDamageDefaults[(int)Limb];

        GO = gameObject;
        collider = GO.GetComponent<Collider>();
        collider.isTrigger = true;
    }

    public void Init(IReceiver _receiver)
    {
        receiver = _receiver;
    }

    /// <summary>
    /// These properties need Init to have run first, since receiver is null until then.
    /// </summary>
    public ICollisionReceiver CollisionReceiver { get { return receiver.CollisionReceiver; } }

    public IEffectReceiver EffectReceiver { get { return receiver.EffectReceiver; } }

    public IMeleeHitReceiver MeleeHitReceiver { get { return receiver.MeleeHitReceiver; } }

    public IRangeHitReceiver RangeHitReceiver { get { return receiver.RangeHitReceiver; } }
}
