/*
 * Runs the crane section of the tutorial as one task of MissionTutorialMain. TaskStart caches the
 * manager's crane, container and door references, then calls CraneTutorial. CraneTutorial fades to
 * black, swaps the player car for the crane and its own camera, fades back and starts the
 * RotateCrane coroutine. RotateCrane moves the crane every frame based on its angle, its magnet
 * height and the containerOnCrane flag, which the crane's OnPickedUp event sets. Past 180 degrees
 * it restores the player, UI and camera and reports completion to the manager.
 */
using PrilaVan;
using Obfuscator.Attribute;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class MissionTutorialPart3 : MonoBehaviour, ITask<MissionTutorialMain>
{
    public Transform CraneCam;

    private PickingCrane Crane;

    public Transform CameraPosCrane;

    public Transform PlayerPosCrane;

    GameObject Container;

    private Transform[] ContainerDoors;

    private FreeLookCam motionCam;

    private MobileJoystick motionJoy;

    private MissionTutorialMain manager;

    private float craneAngle;

    private float craneHeight;

    private bool containerOnCrane;

    private bool missionEnd;

    int stateTask;

    public static event Action CraneCutSceneStarted;

    public void TaskStart(MissionTutorialMain task)
    {
        motionCam = FreeLookCam.I;
        manager = task;
        motionJoy = MobileJoystick.I;
        Crane = manager.Global.Crane.GetComponent<PickingCrane>();
        Container = manager.Global.Container;
        Container.tag = "Box";
        ContainerDoors = manager.Global.ContainerDoors;
        CraneTutorial();
    }

    public void TaskBreak()
    {
    }

    public int GetState()
    {
        return stateTask;
    }

    private void CraneTutorial()
    {
        if (CraneCutSceneStarted != null)
            CraneCutSceneStarted();

        UIGamePanel.I.gameObject.SetActive(false);

        manager.Global.PlayerCar.RB.isKinematic = true;

        BlackScreen.Instance.Show(1f, () =>
        {
            manager.Global.PlayerCar.GO.SetActive(false);
            Crane.gameObject.SetActive(true);
            PlayerController.I.VehicleControl.ForceExitVehicle();
            Player.Info.TF.position = PlayerPosCrane.position;
            Player.Info.TF.rotation = PlayerPosCrane.rotation;
            Player.Info.GO.SetActive(false);
            CraneCam.position = CameraPosCrane.position;
            CraneCam.rotation = CameraPosCrane.rotation;

            motionJoy.Hide();

            motionCam._SetState(CameraState.HANDLE);
            motionCam.TurnOff();

            CraneCam.gameObject.SetActive(true);

            foreach (var door in ContainerDoors)
            {
                door.localRotation = TransEx.RotZero;
            }

            BlackScreen.Instance.Hide(1f, () =>
            {
                // The pickup handler is attached only after the screen is unhidden. The end
                // sequence in RotateCrane detaches it again.
                Crane.OnPickedUp += OnContainerPickedUp;

                // The coroutine is started by its name string so that StopCoroutine("RotateCrane")
                // inside the loop can stop it, so the method must keep that exact name.
                StartCoroutine("RotateCrane");

            }, true);

        }, true);
    }

    private void OnContainerPickedUp()
    {
        this.containerOnCrane = true;
    }

    [DoNotRename]
    private IEnumerator RotateCrane()
    {
        Container.GetComponent<Rigidbody>().isKinematic = false;

        YieldInstruction yi = new WaitForEndOfFrame();
        
        while (true)
        {
            // The angle is read once per pass, before the yield. The drop check after the yield
            // therefore pairs this angle with the magnet height of the next frame.
            craneAngle = Crane.getAngle();

            // Below 180 degrees the crane moves with (-1, 0) until the container is picked up.
            // After pickup it uses (2, 0.2) while the magnet is below -3 and (0, 0.2) once it is
            // at or above -3.
            if (craneAngle < 180f)
            {
                if (this.containerOnCrane == false)
                {
                    Crane.Move(-1f, 0f);
                }
                else
                {
                    if (Crane.MagnetHeight < -3f)
                    {
                        Crane.Move(2f, 0.2f);
                    }
                    else
                    {
                        Crane.Move(0f, 0.2f);
                    }
                }
            }
            else if (craneAngle >= 180f && Crane.MagnetHeight >= -17f)
            {
                Crane.Move(-1f, 0f);
            }

            // The missionEnd guard makes the end sequence fire only once, as soon as the magnet
            // drops below -4 past 180 degrees. For example, at height -5 the fade starts while the
            // previous branch keeps lowering the crane toward -17.
            if (this.missionEnd == false && craneAngle >= 180f && Crane.MagnetHeight < -4f)
            {
                Crane.OnPickedUp -= OnContainerPickedUp;

                missionEnd = true;

                BlackScreen.Instance.Show(1.5f, () =>
                {
                    UIGamePanel.I.gameObject.SetActive(true);

                    CraneCam.gameObject.SetActive(false);

                    motionCam.TurnOn();

                    Crane.gameObject.transform.SetParent(null);

                    Player.Info.RB.useGravity = true;

                    Player.Info.CLD.enabled = true;

                    Player.Info.GO.SetActive(true);
                    
                    motionJoy.Show();

                    motionCam._SetState(CameraState.HANDLE);

                    CheckPointArrow.Instance.Deactivate();

                    if (prefabVehAfterMission != null && positionVehAfterMission != null)
                    {
                        Instantiate(prefabVehAfterMission, positionVehAfterMission.position, positionVehAfterMission.rotation);
                    }

                    BlackScreen.Instance.Hide(1.5f, null, true);
                    manager.TaskComplete();

                }, true);
            }
            yield return yi;

            // Past 180 degrees with the magnet below -17, the container is dropped and hidden, the
            // crane is reset and this coroutine stops itself.
            if (craneAngle >= 180f && Crane.MagnetHeight < -17f)
            {
                Crane.Drop();

                Container.SetActive(false);

                Crane.Reset();

                StopCoroutine("RotateCrane");
            }
        }
    }

    public void TaskRelease()
    {
        CranesEnvironment.I.Activation(manager.Global.CraneID, true);
        Destroy(gameObject, 0.5f);
    }

    [SerializeField]
    private GameObject prefabVehAfterMission;

    [SerializeField]
    private Transform positionVehAfterMission;
}
