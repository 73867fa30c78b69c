/*
 * Attaches a 3D arrow marker from Resources as a child the first time the object is enabled, then
 * shows it again on later enables. The Healther on this object hides it on death.
 */
using UnityEngine;

namespace PrilaVan
{
	public class Set3dTarget : MonoBehaviour
	{
		private GameObject go;
		private Healther papa;

		[SerializeField] bool RandomActive;
		[SerializeField] Vector3 Offset;

		[SerializeField] bool ActiveTarget = true;
		[SerializeField] int procentRandom = 50;

		void Awake()
		{
			papa = GetComponent<Healther>();
			if (papa)
			{
				papa.OnDeath += Papa_OnDeath;
			}
		}

		private void OnEnable()
		{
			if (go == null)
			{
				// Creation needs both ActiveTarget and RandomActive, so with RandomActive off no
				// arrow is ever made.
				if (ActiveTarget && RandomActive)
				{
					// Integer Range excludes its maximum, so rolls run from 0 to 100. With
					// procentRandom 50, 51 of 101 rolls create the arrow.
					if (UnityEngine.Random.Range(0, 101) <= procentRandom)
					{
						go = Instantiate(Resources.Load("3DArrowTarget")) as GameObject;
						go.transform.SetParent(transform);
					}
				}
			}
			else if (go)
			{
				go.SetActive(true);
			}

		}

		private void Papa_OnDeath(GameObject obj)
		{
			if (go)
			{
				go.SetActive(false);
			}
		}

		public void forceActivationOrDesactivation(bool var)
		{
			if (go)
			{
				go.SetActive(var);
			}
		}

		void OnDestroy()
		{
			if (papa)
			{
				papa.OnDeath -= Papa_OnDeath;
			}
		}
	}
}
