/*
 * Marked obsolete; an ImprovedLifeControl whose IContainerInit<CharacterInfo> hook InitContainer
 * does nothing.
 */
using UnityEngine;

[System.Obsolete]
public class CharacterLifeControl : ImprovedLifeControl, IContainerInit<CharacterInfo>
{
	public void InitContainer(CharacterInfo container)
	{
	}
}
