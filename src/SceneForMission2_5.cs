/*
 * Runs a cutscene in which Z shoots Tommy. Start moves the player and raises CutSceneKillTommy.
 * The public methods keep fixed names and each performs one step: aiming, dialogs, screen fades,
 * the shots and Tommy's fall, and enabling a further object.
 */
using UnityEngine;
using PrilaVan;
using System;

public class SceneForMission2_5 : MonoBehaviour 
{
	[SerializeField] private Transform PlayerPosition;

	[SerializeField] private CharacterInfo Z;
	[SerializeField] private CharacterInfo Tommy;
	[SerializeField] private RuntimeAnimatorController csAnim;
	[SerializeField] private GameObject BloodTommy;
	[SerializeField] private GameObject Rasxodimc9;
	[SerializeField] private AudioClip shotAudio;


	public static event Action CutSceneKillTommy;

	private void Start()
	{
		Tutorial.CharacterHelper.ChangeActivePlayerAfterRagdoll(PlayerPosition);
		if(CutSceneKillTommy != null)
		{
            CutSceneKillTommy();
		}
	}
	[Obfuscator.Attribute.DoNotRename]
	public void AimToTommy()
	{
		// The animator is disabled while its controller is swapped to csAnim and re-enabled before
		// Scared is set on the new controller.
		Tommy.Anim.enabled = false;
		var temp = Tommy.Anim.runtimeAnimatorController;
		Tommy.Anim.runtimeAnimatorController =csAnim;
		Tommy.Anim.enabled = true;
		Tommy.Anim.SetBool("Scared", true);
		// Z gets a G_17 with one round and the pistol selected, then targets Tommy with IK enabled
		// so it aims.
		Z.Inventory.Weapons.AddOrActivateWeapon(WeaponsKinds.G_17);
		Z.Inventory.Weapons.AddWeaponData(WeaponsKinds.G_17, false); 
		Z.Inventory.Weapons.AddAmmo(WeaponsKinds.G_17, 1 , true); 
		Z.Inventory.Weapons.SetCurrentWeapon(WeaponsSubTypes.PISTOL); 
		Z.CombatControl.Target = Tommy.TF;
		Z.IK.enabled = true;
		var bone = Tommy.Anim.GetBoneTransform(HumanBodyBones.Head);
		PlayerController.I.ControlWeapon.AddWeaponData(WeaponsKinds.G_17);
		PlayerController.I.ControlWeapon.AddAmmo(WeaponsKinds.G_17, 0);
		PlayerController.I.ControlWeapon.SelectWeapon(WeaponsSubTypes.PISTOL);
		// Points the player's right hand at Tommy's head bone.
		PlayerController.I.PlayerTarget.IK.Local.rightHand.SetTargetPosition(bone,-1,1);
		PlayerController.I.PlayerTarget.IK.Local.rightHand.Active = true;
		
		Dialog1();
	}
	[Obfuscator.Attribute.DoNotRename]

	public void Dialog1()
	{
		MissionsDialogs.ShowBubble(1, 6);
	}
	[Obfuscator.Attribute.DoNotRename]

	public void ShowBlackScreen()
	{
		BlackScreen.Instance.Show(0.5f, null, false);
	}
	[Obfuscator.Attribute.DoNotRename]

	public void HideBlackScreen()
	{
		// Besides fading back in, this undoes AimToTommy's aiming: Z's target, Z's IK and the
		// player's hand IK.
		Z.CombatControl.Target = null;
		Z.IK.enabled = false;
		PlayerController.I.PlayerTarget.IK.Local.rightHand.Active = false;
		BlackScreen.Instance.Hide(1.5f, null, false);
	}
	[Obfuscator.Attribute.DoNotRename]

	public void Dialog2()
	{
		MissionsDialogs.ShowBubble(1, 7);
	}
	[Obfuscator.Attribute.DoNotRename]

	public void KillTommy()
	{
		AudioController.PlayAtPosition(shotAudio,Z.TF.position);
		// Three shot sounds play at Z's position 0.2 seconds apart through nested timers.
		TimerController.SetTimer(0.2f, delegate(){
		AudioController.PlayAtPosition(shotAudio,Z.TF.position);
		TimerController.SetTimer(0.2f, delegate(){
		AudioController.PlayAtPosition(shotAudio,Z.TF.position);});});
		// FallBack starts 4 seconds into its clip, with layer -1 passed.
		Tommy.Anim.PlayInFixedTime("FallBack",-1, 4.0f);
		PlayerController.I.ControlWeapon.AddWeaponData(WeaponsKinds.G_17, false);
		BloodTommy.SetActive(true);
	}
	[Obfuscator.Attribute.DoNotRename]

	public void Dialog3()
	{
		MissionsDialogs.ShowBubble(1, 8);
	}
	[Obfuscator.Attribute.DoNotRename]

	public void GoAway()
	{
		Rasxodimc9.SetActive(true);
	}
}
