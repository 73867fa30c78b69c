/*
 * Controls which weapon shop categories are open. Each category flag starts from a built-in
 * default and is overridden from PlayerPrefs in Start. The flags are pushed to the shop controller
 * by list index, and Show unlocks a category and saves it.
 */
using UnityEngine;
using House;
using System.Collections.Generic;
using System;

public class WeaponShopEnabler : MonoBehaviour
{
	public static WeaponShopEnabler I;

	private ControllerShopWeapons ContShop;
	/// <summary>
	/// By default pistol and submachine start open (1) and the others closed (0) until saved or
	/// shown.
	/// </summary>
	private Save[] saves = new Save[]
	{
		new Save("WeaponCategoryPistol", 1, WeaponsSubTypes.PISTOL),
		new Save("WeaponCategoryRifle", 0, WeaponsSubTypes.RIFLE),
		new Save("WeaponCategorySubmachine", 1, WeaponsSubTypes.SUBMACHINE),
		new Save("WeaponCategoryShotgun", 0, WeaponsSubTypes.SHOTGUN),
		new Save("WeaponCategorySniper", 0, WeaponsSubTypes.SNIPER)
	};

	void Awake()
	{
		// A second instance removes only this component and leaves its GameObject.
		if (I != null)
		{
			Destroy(this);

			return;
		}
		I = this;
	}

	void Start()
	{
		// Start needs ControllerEnterToBuilding.I to exist with a ControllerShopWeapons among its
		// children.
		ContShop = ControllerEnterToBuilding.I.GetComponentInChildren<ControllerShopWeapons>();

		for (int i = 0; i < saves.Length; i++)
		{
			if (PlayerPrefs.HasKey(saves[i].Key))
			{
				saves[i].Value = PlayerPrefs.GetInt(saves[i].Key);

			}
		}
		SetWeaponsCategory();
	}

	void SetWeaponsCategory()
	{
		List<ShopWeaponCategory> list = ContShop.GetCategoriesList();

		for (int i = 0; i < list.Count; i++)
		{
			for (int j = 0; j < saves.Length; j++)
			{
				// The first Save with a matching type supplies the flag. Categories with no
				// matching Save keep their current state.
				if (saves[j].Type == list[i].Category)
				{
					ContShop.SetCategoryAvailable(i, saves[j].Value);
					break;
				}
			}
		}
	}

	public void Show(WeaponsSubTypes type)
	{
		for (int i = 0; i < saves.Length; i++)
		{
			if (saves[i].Type == type)
			{
				saves[i].Value = 1;
				PlayerPrefs.SetInt(saves[i].Key, 1);
				PlayerPrefs.Save();
				SetWeaponsCategory();
			}
		}
	}

	class Save
	{
		public string Key;
		public int Value;
		public WeaponsSubTypes Type;

		public Save(string _key, int _value, WeaponsSubTypes _type)
		{
			Key = _key;
			Value = _value;
			Type = _type;
		}
	}
}
