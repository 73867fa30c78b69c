/*
 * Keeps a character's drop entries in an ObjectsFamily keyed by each entry's TypeDrop value cast
 * to int, and Drop calls Set on every stored entry with one position.
 */
using UnityEngine;

public class CharacterDropItems : ObjectsFamily<CharacterDropInfo>
{
    public CharacterDropItems(CharacterDropInfo[] drops = null, int capacity = 5) : base(null, capacity)
    {
        AddRange(drops);
    }

    /// <summary>
    /// An entry matches an ID when its TypeDrop, cast to int, equals it; AddRange and Add store
    /// entries under that same key.
    /// </summary>
    protected override bool CheckID(int id, CharacterDropInfo obj) => (int) obj.TypeDrop == id;


    public void AddRange(CharacterDropInfo[] drops)
    {
        // A null array adds nothing, which lets the constructor default to null.
        if (drops == null)
        {
            return;
        }

        for (int i = 0; i < drops.Length; i++)
        {
            AddObject((int) drops[i].TypeDrop, drops[i]);
        }
    }

    
    public void Drop(Vector3 pos)
    {
        // Walks from Count - 1 down to 0, passing the same position by ref to each entry.
        for (int i = Count - 1; i >= 0; i--)
        {
            Objects[i].Set(ref pos);
        }
        
    }

    public void Add(CharacterDropInfo drop)
    {
        AddObject((int) drop.TypeDrop, drop);
    }
}
