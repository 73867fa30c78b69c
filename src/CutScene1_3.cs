/*
 * Runs a cutscene. On start it shows a dialog, stops traffic and distance-based pedestrian
 * spawning, pulls the player out of any vehicle onto a marker and takes off one clothing item. End
 * restores the UI, camera, spawning and joystick, then completes mission 1.
 */
using UnityEngine;

public class CutScene1_3 : MonoBehaviour
{
    [SerializeField]
    private Transform m_PlayerPos;

    private void Start()
    {
        MissionsDialogs.ShowDialog(0, 10);

        TSTrafficSpawner.I.SetSpawning(false, true);
        WalkerMetaController.I.IsSpawningOnDistance = false;

        PlayerController.I.VehicleControl.ForceExitVehicle();
        Player.Info.TF.position = m_PlayerPos.position;
        Player.Info.TF.rotation = m_PlayerPos.rotation;

        Player.Info.Inventory.Clothes.UnWearOnCloth(ClothKinds.JasonD);
    }

    [Obfuscator.Attribute.DoNotRename]
    public void End()
    {
        UIGamePanel.I.gameObject.SetActive(true);
        FreeLookCam.I._SetState(CameraState.HANDLE);
        TSTrafficSpawner.I.SetSpawning(true, true);
        WalkerMetaController.I.IsSpawningOnDistance = true;
        MobileJoystick.I.Show();
        MiniKostilMissionController.I.COMPLETE_MISSION(1);
    }
}
