/*
 * Editor context-menu helper that puts the JasonD clothes on this character.
 */
using UnityEngine;
public class Damager : MonoBehaviour
{
	[ContextMenu("LOD")]
	private void EquipTestClothes()
	{
		GetComponent<CharacterInventory>().Clothes.AddAndWearCloth(ClothKinds.JasonD);
	}
}
