/// <summary>
/// Each CharacterSlot holds at most one GameObject, turning it on when equipped and off when
/// unequipped, and refuses to take a null or second object. CharacterSlots is its own slot pool: it
/// sets itself as ObjectModule, then asks the base class for slots with IDs 5, 4, 0, 6 and 1.
/// </summary>
public class CharacterSlot : Slot<UnityEngine.GameObject>
{
    public CharacterSlot(int id) : base(id) { }

    public override bool Add(UnityEngine.GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (Object != null)
        {
            return false;
        }

        Object = obj;

        return true;
    }

    public override bool Remove(out UnityEngine.GameObject obj)
    {
        // Assigned before the check, so an empty slot hands back null and returns false.
        obj = Object;
        if (Object == null)
        {
            return false;
        }

        Object = null;

        return true;
    }

    public override bool Check()
    {
        return Object != null;
    }

    public override bool Equip()
    {
        // An empty slot reports false and changes nothing.
        bool ok = Object != null;

        if (ok)
        {
            Object.SetActive(true);
        }

        return ok;
    }

    public override bool Unequip()
    {
        bool ok = Object != null;

        if (ok)
        {
            Object.SetActive(false);
        }

        return ok;
    }
}

public class CharacterSlots : ObjectSlots<UnityEngine.GameObject, CharacterSlot>,
    IGenericPoolByIntID<CharacterSlot>
{
    public CharacterSlots() : base(null, 10)
    {
        // Assigned before Init runs the AddObject calls.
        ObjectModule = this;
        Init();
    }

    protected override bool CheckID(int id, CharacterSlot obj) => obj.ID == id;

    void Init()
    {
        AddObject(5);
        AddObject(4);
        AddObject(0);
        AddObject(6);
        AddObject(1);
    }

    public bool Get(int id, out CharacterSlot elem)
    {
        // Every call builds a fresh slot and succeeds, and Return keeps nothing, so no slot is
        // reused.
        elem = new CharacterSlot(id);
        return true;
    }

    public void Return(CharacterSlot elem) { }
}
