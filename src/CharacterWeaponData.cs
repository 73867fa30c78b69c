/*
 * Scene singleton that holds per-subtype weapon animation sets. It renames their clips once on
 * Awake. GetAnimations looks a set up by weapon kind.
 */
using UnityEngine;
using System.Collections.Generic;



[Editor(Show = false)]
public class CharacterWeaponData : MonoBehaviour
{
    public CharacterWeaponAnimations[] Animations;
    


    Dictionary<int, IState> combatStates = new Dictionary<int, IState>(WeaponStaticData.CountKinds);


    public static CharacterWeaponData I;

   

    


    void Awake()
    {
        I = this;
        // Clips are renamed before any other script can fetch animations through I.
        ChangeEditorToGameClipNames();

    }

    void ChangeEditorToGameClipNames()
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            Animations[i].ChangeEditorToGameClipNames();
        }
    }



    public CharacterWeaponAnimations GetAnimations(WeaponsKinds kind)
    {
        WeaponsSubTypes sub;
        // If the kind has no subtype mapping, or no entry matches, a new empty set is returned
        // instead of null.
        if (StaticDataObjects.Weapons.SubtypeByType(kind, out sub))
        {
            for (int i = 0; i < Animations.Length; i++)
            {
                // The first entry with a matching subtype wins; later duplicates are never
                // reached.
                if (Animations[i].SubType == sub)
                    return Animations[i];
            }
        }
        return new CharacterWeaponAnimations();
    }

    public IState CreateCombatState(WeaponsKinds kind, IRangeWeapon weapon)
    {
        return null;
    }

   

    /// <summary>
    /// A combat state with no behaviour that reports itself finished immediately.
    /// </summary>
    public class CharacterEmptyCombat : IState
    {
		#region IState implementation

		public bool Finish {
			get {
				return true;
			}
		}

		public void Exit ()
		{
		}

		public void Start ()
		{
		}

		public void Update ()
		{
		}

		#endregion

		public CharacterEmptyCombat()
		{
			
		}
	}

   
}
