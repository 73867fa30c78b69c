/*
 * Stores serialized local position, rotation and scale presets keyed by cloth kind, and copies the
 * first matching preset onto a given transform.
 */
using UnityEngine;

public class ModificationInventoryItem : MonoBehaviour
{
	[System.Serializable]
	class ModificationData
	{
		public Vector3 LocalPos;
		public Quaternion LocalRot;
		public Vector3 LocalScale;

		public void SetData(Transform newTrans)
		{
			if (newTrans == null)
				return;

			newTrans.localPosition = LocalPos;
			newTrans.localRotation = LocalRot;
			newTrans.localScale = LocalScale;
		}
	}


	[System.Serializable]
	public struct ModificationKey
	{
		public ClothKinds Kind;

		public ModificationKey(ClothKinds kind)
		{
			this.Kind = kind;
		}

		public bool Equals(ModificationKey obj)
		{
			return obj.Kind == Kind;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is ModificationKey))
				return false;

			return ((ModificationKey) obj).Kind == this.Kind;
		}

		public override int GetHashCode()
		{
			return (int)this.Kind;
		}
	}

	[System.Serializable]
	class Modification
	{
		public ModificationData Data;
		public ModificationKey Key;
	}
	
	[SerializeField] Modification[] m_Modifications;

	public void SetModification(ModificationKey key, Transform component)
	{
		if (component == null)
			return;

		// The first matching entry wins; if no entry matches, or the component is null, nothing
		// changes.
		for (int i = 0; i < m_Modifications.Length; i++)
		{
			if (m_Modifications[i].Key.Equals(key))
			{
				m_Modifications[i].Data.SetData(component);
				break;
			}
		}
	}
	
	
}
