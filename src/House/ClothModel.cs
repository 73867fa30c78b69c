/*
 * Adapts a clothing kind to the shared Model contract. Stats, prefab and info are all looked up by
 * Kind in the static clothes data.
 */
using UnityEngine;

namespace House
{
	[System.Serializable]
	public class ClothModel : Model
	{
		public ClothKinds Kind;
		
		public override Stats[] ViewStats() { 
			return StaticDataObjects.Clothes.ViewStats(Kind);
		}
        
		public override GameObject GetObject()
		{
			GameObject prefab = StaticDataObjects.Clothes.GetPrefab((int)Kind, 1);
			// Every call creates a new instance that the caller owns; a missing prefab gives null.
			return (prefab == null) ? null : Object.Instantiate(prefab);	
		}
        
		public override string GetCount() { return string.Empty; }

		public override void Init()
		{
			base.Init(StaticDataObjects.Clothes.GetInfo((int)Kind));
		}
	}
}
