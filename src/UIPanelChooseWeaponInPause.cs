/*
 * Manages the weapon buttons of the pause panel, keyed by each button's integer type. Awake
 * collects the buttons and subscribes to their clicks. The update methods look up a button by key
 * and change its state, and a click raises ChooseWeapon with that button's type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelChooseWeaponInPause : IPanelElementUI
{

	// choose 
	public event Action<int> ChooseWeapon; // UPDATE info in pause panel
	private Dictionary<int, UIButtonChooseWeapon> ButtonsChooseWeaponPanels;
	

	void Set(UIButtonChooseWeapon but, ChooseWeaponData data)
	{
        // A button takes clicks if it is active or available. Its label, current mark and
        // availability change only while it is active.
        but.SetRaycast(data.StatusActive || data.StatusAvailable);
		but.Active(data.StatusActive);
		if (data.StatusActive)
		{
			but.SetView(data.IsLabel, data.IsCurrent, data.Description);
			but.SetAvailable(data.StatusAvailable);
		}
	}

	public void UpdateUIOneWeapon(ChooseWeaponData data)
	{
		UIButtonChooseWeapon btn;
		// Data whose SubType has no matching button is ignored.
		if (ButtonsChooseWeaponPanels.TryGetValue((int)data.SubType, out btn))
		{
			Set(btn, data);
		}
	}
	
	void OnClickButton(UIButtonChooseWeapon but)
	{
		if (ChooseWeapon != null)
			ChooseWeapon((int) but.TypeButton);
	}

	public void SetChoosedButton(int subtype, bool state)
	{
		UIButtonChooseWeapon btn;
		if (ButtonsChooseWeaponPanels.TryGetValue(subtype, out btn))
		{
			btn.SetChosen(state);
		}
	}

    private void Awake()
    {
        // Inactive children are included, so buttons hidden at startup can still be updated. When
        // two buttons share a type, only the first is stored and wired to clicks.
        UIButtonChooseWeapon[] buts = GetComponentsInChildren<UIButtonChooseWeapon>(true);
        ButtonsChooseWeaponPanels = new Dictionary<int, UIButtonChooseWeapon>(buts.Length);
        int count = buts.Length;
        for(int i = 0; i< count;i++)
        {
            int key = (int)buts[i].TypeButton;
            if (!ButtonsChooseWeaponPanels.ContainsKey(key))
            {
                ButtonsChooseWeaponPanels.Add(key, buts[i]);
                buts[i].ClickEvent += OnClickButton;
            }
        }
        
    }
}
