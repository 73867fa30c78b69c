/*
 * Maps weapon subtypes to sets of animation clips. On request, it renames every clip object to the
 * name stored beside it.
 */
using UnityEngine;



/// <summary>
/// препроцесс для анимаций, по хорошему надо делать на конкретном типе роликовой оружке
/// но такого нет да и наверное уже не будет...
/// </summary>
[System.Serializable]
public struct AnimationInfo
{
    public string Name;

    public StateOverrideAnimation State;

    public AnimationClip Clip;

    public void SaveEditorClipName()
    {
    }

    public void ChangeEditorToGameClipName()
    {
        // This renames the clip object itself, so every reference to that clip sees the new name.
        if(Clip != null)
            Clip.name = Name;
    }

    public void ChangeGameToEditorClipName()
    {
        
    }

    
}





[System.Serializable]
public class CharacterWeaponAnimations
{
    public WeaponsSubTypes SubType;
    public AnimationInfo[] Anims;


    public CharacterWeaponAnimations()
    {
        // Code-created instances get an empty array, so the loops below and callers iterating
        // Anims work on it.
        if(Anims == null)
            Anims = new AnimationInfo[0];
    }

    public void ChangeEditorToGameClipNames()
    {
        for (int i = 0; i < Anims.Length; i++)
        {
            Anims[i].ChangeEditorToGameClipName();
        }
    }

    public void ChangeGameToEditorClipNames()
    {
        for (int i = 0; i < Anims.Length; i++)
        {
            
            Anims[i].ChangeGameToEditorClipName();
            
        }
    }

    public void SaveEditorClipNames()
    {
        for (int i = 0; i < Anims.Length; i++)
        {
            
            Anims[i].SaveEditorClipName();
            
        }
    }

    public void OnValidate(RuntimeAnimatorController anim)
    {
       
    }
}
