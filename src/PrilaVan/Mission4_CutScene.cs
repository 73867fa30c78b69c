/*
 * Cutscene steps exposed as public methods. Start clears police traffic and controllers. The other
 * methods spawn cops armed and aimed at the player, enable a bot three seconds after the call,
 * destroy m_Zed, and raise the static EndCutscene event.
 */
using UnityEngine;

namespace PrilaVan
{
	public class Mission4_CutScene : MonoBehaviour
	{
		public static event System.Action EndCutscene;

		[SerializeField] SimplePrefabSpawner[] m_Cops;

		[SerializeField] Transform m_Zed;
		[SerializeField] IBotMission m_ZedIBot;

		CharacterInfo[] ciCops;

		void Start()
		{
			FMPoliceTraffic.DestroyAll();
			FMPoliceController.DespawnAllControllers();
		}

		public void BlackScreenEnable()
		{
			BlackScreen.Instance.Hide(0.5f);
			MissionsDialogs.ShowDialog(2, 13);
		}

		public void CopsSpawn()
		{
			ciCops = new CharacterInfo[m_Cops.Length];

			for(int i = 0; i < m_Cops.Length; ++i)
			{
				// Each spawner must already hold its instance with a CharacterInfo, which
				// SimplePrefabSpawner creates in its Awake.
				ciCops[i] = m_Cops[i].Get().GetComponent<CharacterInfo>();

				Tutorial.CharacterHelper.PrepareWeaponType(ciCops[i].GO, WeaponsKinds.G_17, 1);
				ciCops[i].CombatControl.Target = Player.Info.TF;
				ciCops[i].CombatControl.InputData.Aim = 1;
			}
		}

		public void StartZed_CD()
		{
			StartCoroutine(StartZedEnable());
		}

		System.Collections.IEnumerator StartZedEnable()
		{
			yield return new WaitForSeconds(3.0f);

			m_ZedIBot.enabled = true;
		}

		public void DestroyZed()
		{
			if(m_Zed != null)
			{
				Destroy(m_Zed.gameObject);
			}
		}

		public void EndCutcsene()
		{
			if(EndCutscene != null)
			{
				EndCutscene();
			}
		}
	}
}
