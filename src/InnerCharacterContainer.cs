/*
 * Finds the CharacterInfo in the parent chain when none is assigned, both in the editor and at
 * Awake, and logs an error if there is none.
 */
using UnityEngine;

public class InnerCharacterContainer : MonoBehaviour 
{
	[SerializeField]
	private CharacterInfo Character;
    public bool IncludeInactive = true;

	#region UNITY EVENTS
	
	void OnValidate()
	{
		CheckCharacter();
	}

    private bool CheckCharacter()
    {
        if (Character == null)
            Character = GetComponentInParent<CharacterInfo>();

        bool CorrectData = Character != null;
        if (!CorrectData)
        {
            Debug.LogError(GetType()+" "+typeof(CharacterInfo)+" not exist");
        }
        // Returns true when it is missing.
        return !CorrectData;
    }
	
	void Awake() 
    {
		if (CheckCharacter())
		{
			return;
		}
	}   
	
	#endregion
}
