/*
 * Holds inspector-assigned UI sprites and exposes the last awakened instance through the static I.
 */
using UnityEngine;

public class SpriteData : MonoBehaviour
{
	public Sprite GetRepairSprite(SpriteData.SpriteRepairType type)
	{
		// The enum value is used as the array index, so RepairSprite must be ordered Car, Moto,
		// Tank.
		return this.RepairSprite[(int)type];
	}

	private void Awake()
	{
		SpriteData.I = this;
	}

	public static SpriteData I;

	public Sprite AdVideoWatch;

	public Sprite Restart;

	public Sprite BonusCar;

	public Sprite Health;

	public Sprite Armor;

	public Sprite Money;

	public Sprite Gems;

	public Sprite House;

	public Sprite Ammo;

	public Sprite[] Shops;

	public Sprite[] Weapons;

	public Sprite[] RepairSprite;

	public enum SpriteRepairType
	{
		Car,
		Moto,
		Tank
	}
}
