/*
 * Test mission launcher: outside mission-test mode it destroys itself; otherwise it sets
 * BlockStartMission, adds all default weapons on Start, runs mission ID from PlayMission, and
 * toggles m_Panel on backquote or Escape.
 */
using UnityEngine;
using Obfuscator.Attribute;

public class TestMissionUI : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Panel;

	[SerializeField]
	private GameObject m_CommonPanel;
	private void Awake()
	{
		
		if (!MainTestPanel.IsMissionTest)
		{
			Destroy(gameObject);
			return;
		}
		MiniKostilMissionController.BlockStartMission = true;
		if (m_Panel == null) {
			// With no panel Update has nothing to toggle, so the component stops receiving it.
			enabled = false;
		}
	}

	private void Start()
	{
		
		if (MainTestPanel.IsMissionTest)
		{
			MiniKostilMissionController.DefaultAddAllWeapon();
		}
	}

	[SerializeField]
	private int ID = -1;



	[DoNotRename]
	public void PlayMission()
	{
		MiniKostilMissionController.I.PlayMission(ID);
		if (m_CommonPanel != null)
		{
			m_CommonPanel.SetActive(false);
		}
	}
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.BackQuote) || Input.GetKeyDown(KeyCode.Escape)) {
			if (m_Panel != null) {
				m_Panel.SetActive(!m_Panel.activeSelf);
			}
		}
	}
}
