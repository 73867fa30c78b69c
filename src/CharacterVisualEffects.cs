/*
 * Shows a blood effect on this character. Awake creates one instance of the prefab parented to
 * this object and subscribes to the Healther's TakenDamage according to Bind. Each damage event
 * and each BloodGo call moves that single instance and activates it, so one object is reused
 * instead of new ones being spawned.
 */
using UnityEngine;

/// <summary>
/// Визуальные эффекты получения урона персонажем, вывод и смена материалов.
/// </summary>
public class CharacterVisualEffects : MonoBehaviour
{
    public GameObject Prefab_HitBlood;
    /// <summary>
    /// Включить эффекты крови при получении урона.
    /// </summary>
    public bool Bind = true;

    class Blood
    {
        public GameObject GO;
        public Transform TF;

        /// <summary>
        /// The instance is parented with its world position kept, then its local position and
        /// rotation are overwritten with the given values.
        /// </summary>
        public Blood(GameObject prefab, Transform parent, Vector3 defLocalPos = default(Vector3), Quaternion detLocalRot = default(Quaternion))
        {
            GO = Instantiate(prefab);
            TF = GO.transform;
            TF.SetParent(parent, true);
            TF.localPosition = defLocalPos;
            TF.localRotation = detLocalRot;
        }
    }

    Blood m_blood;

    void Awake()
    {
        if (Prefab_HitBlood)
        {
            m_blood = new Blood(Prefab_HitBlood, transform);
        }

        SwitchBloodEffects(Bind);
    }

    /// <summary>
    /// Needs a Healther on the same object. Removing the handler first keeps repeated calls from
    /// subscribing twice.
    /// </summary>
    public void SwitchBloodEffects(bool value)
    {
        Healther healther = GetComponent<Healther>();
        healther.TakenDamage -= LifeControl_TakenDamageWithPoint;

        if (value)
        {
            healther.TakenDamage += LifeControl_TakenDamageWithPoint;
        }

        Bind = value;
    }

    /// <summary>
    /// Принудительный вызов эффекта крови в точке.
    /// </summary>
    public void BloodGo(Vector3 pos)
    {
        PlayBlood(pos);
    }

    /// <summary>
    /// Принудительный вызов эффекта крови.
    /// </summary>
    public void BloodGo()
    {
        PlayBlood(m_blood.TF.position);
    }

    void PlayBlood(Vector3 worldPosition)
    {
        m_blood.TF.position = worldPosition;
        m_blood.GO.SetActive(true);
    }

    /// <summary>
    /// Plays at the blood object's current position, not at the damage point.
    /// </summary>
    void LifeControl_TakenDamageWithPoint(object sender, DamageArgs e)
    {
        PlayBlood(m_blood.TF.position);
    }
}
