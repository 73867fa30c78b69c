/*
 * Holds integer health and armor for a character, with Health and Armor as the maximums each
 * current value is clamped to. Damage passed to setDamage is taken from armor first unless
 * ignoreArmor is set, and the rest comes from health. Subscribers to the instance and static
 * TakenDamage events then receive one shared DamageArgs. _checkLived raises OnDeath and
 * GlobalDeath when health reaches zero, or OnResurrection when it leaves zero. A child particle
 * system, if present, is replayed as blood on every hit.
 */
using System;
using UnityEngine;

public class Healther : MonoBehaviour, IDamageReceiver,ILife,ILifeEvents2, IHealth, IArmor
{
    public event EventHandler<DamageArgs> TakenDamage = delegate { };
    public static event EventHandler<DamageArgs> GlobalTakenDamage = delegate { };
	public static event EventHandler<DamageArgs> GlobalDeath = delegate { };

	public static void ResetGlobalEvents()
	{
        GlobalTakenDamage = delegate { };
        GlobalDeath = delegate { };
    }
    private DamageArgs mdmgArgs;

    
        /// <summary>
        /// Maximum values; hp and armor are kept between 0 and these.
        /// </summary>
        public int Health;
        public int Armor;
    

    public bool isLived;
    public bool isInvulnerable;
    public bool Immortal;

    private ParticleSystem blood;
    [System.NonSerialized, HideInInspector]
    public GameObject bloodGo;

    private GameObject model;

    private int hp;
    private int armor;
    public bool isLog;
    ValueInfo IHealth.HealthPoints { get; set;  }
    ValueInfo IArmor.ArmorPoints { get; set; }
    /// <summary>
    /// Setting these casts to int and writes the field directly, skipping the clamping and change
    /// events that HP and ARMOR go through.
    /// </summary>
    public float HealthPoints { get { return hp; } set { hp = (int)value; } }
    public float ArmorPoints { get { return armor; } set { armor = (int)value; } }

    public event EventHandler<LifeArgs> Change;

    public bool Lived
    {
        get
        {
            return HealthPoints > 0;
        }
    }
    public event Action<GameObject> OnDeath;
    public event Action OnResurrection;
    public event Action<Healther> CommonChange;
    public event Action<int, int> OnChangeArmor;
    public event Action<int, int> OnChangeHealth;

    void _checkLived()
    {
        if (hp==0)
        {
            if (isLived)
            {
                isLived = false;
                if (OnDeath != null)
                    OnDeath.Invoke(gameObject);
				// Receives mdmgArgs as filled by the latest hit, or unchanged from earlier when
				// death came through the HP setter.
				GlobalDeath.Invoke(this, mdmgArgs);
            }
        }
        else
        {
            if (isLived == false)
            {
                isLived = true;
                if (isLog)
                    Debug.LogError("OnResurrection");
                if (OnResurrection != null)
                    OnResurrection.Invoke();
            }
        }
    }

    [ContextMenu("НАКАЗАТЬ")]
    void _die()
    {
        // 999999 with ignoreArmor goes straight to health, so the object dies unless it is
        // Immortal, invulnerable or already dead.
        this.SetDamage(999999, true, this.gameObject, null);
    }
    private void _setHealthValue(int v)
    {
        // Clamps into the range 0 to Health and raises OnChangeHealth only when the stored value
        // actually changes.
        if (v < 0)

            v = 0;

        else if (v>Health)
            v=Health;

        if (v!=hp)
        {
            hp = v;
            if (OnChangeHealth != null)
                OnChangeHealth.Invoke(hp, Health);
        }
    }
    public int HP
    {
        get { return hp; }
        set 
        {
            _setHealthValue(value);
            _checkLived();
        }
    }

    void _setArmorValue(int v)
    {

        if (v < 0)
            v = 0;
        else if (v > Armor)
            v = Armor;

        if (v != armor)
        {
            armor = v;
            if (OnChangeArmor != null)
                OnChangeArmor.Invoke(armor, Armor);
        }
    }
    public int ARMOR
    {
        get { return armor;}
        set 
        { 
            _setArmorValue(value); 
        }
    }

    public bool CanDamage
    {
        get { return (this.isLived && !this.isInvulnerable); }
    }
    public void SetDamage(float dmg, bool ignoreArmor, GameObject subject, IOwner owner)
    {
        setDamage((int)dmg, ignoreArmor, subject, owner);
    }

    private void Awake()
    {
        mdmgArgs = new DamageArgs();
        // The true argument also finds a particle system under inactive children; it stays hidden
        // until the first hit.
        blood = GetComponentInChildren<ParticleSystem>(true);
        if (blood)
        {
            bloodGo = blood.gameObject;
            bloodGo.SetActive(false);
        }
    }

    private void Start()
    {
        // Objects other than the player start at full health and zero armor, since an armor value
        // of -1 clamps to 0.
        if (Player.Info.GO != gameObject)
        {
            setCurrence(-1, -1);
        }
    }
    public void SetFullHealth()
    {
        this.HP = Health;
    }
    public void SetFullArmor()
    {
        this.ARMOR = Armor;
    }
    private void OnEnable()
    {
        if (blood)
        {
            bloodGo.SetActive(false);
        }
    }

    void Update()
    {
        // Recomputed every frame from hp, so isLived follows health even when hp is changed
        // without _checkLived.
        isLived = HealthPoints > 1e-05f;
    }

    public void setCurrence(int healthValue = -1, int armorValue = -1)
    {
        HP = healthValue <= 0 ? Health : healthValue;
        ARMOR = armorValue;          
    }

    int beDmgArmor(int dmg, bool ignoreArmor)
    {

        // Immortal turns the damage into zero, but the hit is still reported with the original
        // incoming amount and zero received.
        dmg = Immortal ? 0 : dmg;

        int receiverDamage = 0;
        int paramForHealth;
        int damageLeft = dmg;
        int paramForArmor;
        // For example, armor 30, hp 100 and dmg 50 take 30 from armor and 20 from health,
        // returning 50; damage beyond the remaining health is not counted.
        if (ignoreArmor == false && armor > 0)
        {
            paramForArmor = armor;


            var dmgForArmor = dmg > paramForArmor ? paramForArmor : dmg;
            receiverDamage += dmgForArmor;
            damageLeft = dmg - dmgForArmor;
            _setArmorValue(paramForArmor - dmgForArmor);
        }

        if (damageLeft > 0)
        {
            paramForHealth = hp;

            var dmgForHealth = (damageLeft > paramForHealth ? paramForHealth : damageLeft);
            receiverDamage += dmgForHealth;
            _setHealthValue(hp - dmgForHealth);
        }

        return receiverDamage;
    }

    bool Can
    {
        get { return !isInvulnerable && isLived; }
    }
    public void setDamage(int dmg, bool ignoreArmor = false, GameObject damageSource = null, IOwner owner = null)
    {
        // Dead or invulnerable targets and negative damage are ignored without raising any event.
        if (!Can || dmg < 0) return;

        this.beDmgArmor(dmg, ignoreArmor, damageSource, owner);
    }

    void beDmgArmor(int dmg, bool ignoreArmor, GameObject damageSource, IOwner owner)
    {
        var receiverDamage = beDmgArmor(dmg, ignoreArmor);
       

        onTakenDamage(dmg, receiverDamage, ignoreArmor, damageSource, owner);
        _checkLived();

        // An already active blood effect is stopped and replayed so that each hit restarts it.
        if (bloodGo)
        {
            if (bloodGo.activeSelf)
            {
                blood.Stop(true);
                blood.Play(true);
            }
            else
            {
                bloodGo.SetActive(true);
                blood.Play(true);
            }
        }
    }
    void onTakenDamage(int inDmg, int receiverDmg, bool ignoreArmor, GameObject dmgSource, IOwner owner)
    {
        mdmgArgs.SetObjects(ignoreArmor, dmgSource, owner).SetDamage(inDmg, receiverDmg);
        TakenDamage(this, mdmgArgs);
        GlobalTakenDamage(this, mdmgArgs);
    }
    public void setDamage(int dmg, bool ignoreArmor,Vector3 bloodPos)
    {
        setDamage(dmg, ignoreArmor, null, null);
        if (blood)
        {
            // The blood object is moved only after the damage call has already started its
            // playback.
            bloodGo.transform.position = bloodPos;
        }
    }

    
}
