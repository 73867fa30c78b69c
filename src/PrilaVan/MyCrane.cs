/*
 * Drives a crane vehicle: the shoulder turns about Y, the magnet moves vertically between downPos
 * and upPos with the rope stretched to match, and cargo is pulled onto the magnet and held by a
 * FixedJoint. Player input arrives through OnInput while the player sits in this vehicle, and
 * MyCraneScenario can call Rotate, Attach, Detach and RotateMagnet directly instead. Update
 * re-reads angle and height from the transforms each frame, so the transforms, not the cached
 * fields, hold the real state. Reset homes the arm to its start angle and upPos, and Drop releases
 * cargo and blocks pickup for one second.
 */
using System.Collections;
using UnityEngine;

namespace PrilaVan
{
    public class MyCrane : MonoBehaviour
    {
        private static Vector3 vRight = Vector3.right;
        private static Vector3 vUp = Vector3.up;
        private static Vector3 vForw = Vector3.forward;
        [SerializeField] private Transform shoulder;
        [SerializeField] private Transform elbow;
        [SerializeField] private Transform ankle;
        [SerializeField] private Transform rope;
        [SerializeField] private Transform magnet;

        /// <summary>
        /// rotSpeed is in degrees per second for both the arm and the magnet; vertSpeed is in units
        /// per second.
        /// </summary>
        [SerializeField] private float rotSpeed = 120, drawSpeed = 0.5f, vertSpeed = 3f;

        [SerializeField] private float upPos, downPos = 0.5f, MagnetHeight;

        public PickUp OnPickedUp;

        [SerializeField] private Rigidbody currCargo;
        [SerializeField] private Collider mCol;
        [SerializeField] private Mesh mMesh;

        private FixedJoint link;

        private float currAngle;
        private float currPos;
        private float startAngle;

        /// <summary>
        /// isResetting selects the homing branch of Update; blockControl stops manual input while
        /// cargo is being pulled in; blockTracking makes TakeCargo refuse cargo after a drop.
        /// </summary>
        private bool isResetting;
        private bool blockControl;
        private bool blockTracking;

        private bool isLeft;
        private bool isRight;
        private bool isForward;
        private bool isBack;

        private Transform oldParent;
        private Transform cont;
        private float magnetCurrRot;

        /// <summary>
        /// Starts as a no-op, so Drop can invoke it without a null test.
        /// </summary>
        public PickUp OnDropped = (Transform target) => { return; };

        public delegate void PickUp(Transform target);

        void Start()
        {
            currPos = magnet.localPosition.y;
            MagnetHeight = currPos;
            startAngle = currAngle = shoulder.localRotation.eulerAngles.y;

            // Both handlers compare against this object's VehicleInfo, so only entering or leaving
            // this crane wires or unwires the control buttons.
            PlayerController.I.PlayerTarget.GetCarControl.InVehicle += (VehicleInfo vi) =>
            {
                if (vi == GetComponent<VehicleInfo>())
                {
                    var tp = vi.DetailsVehicle as GroundVehDetails;
                    FreeLookCam.I._MenuMoveCam(tp.RootDoors, tp.transform);
                    UIGamePanel.I.ButtonsVehicleControl.Callback += OnInput;
                }
            };

            PlayerController.I.PlayerTarget.GetCarControl.OutVehicle += (VehicleInfo vi) =>
            {
                if (vi == GetComponent<VehicleInfo>())
                {
                    UIGamePanel.I.ButtonsVehicleControl.Callback -= OnInput;
                }
            };
        }

        private void TryGetInVehicle()
        {   
            VisualGetInCar gti = PlayerController.I.PlayerTarget.GetCarControl;
            VehicleInfo vi = GetComponent<VehicleInfo>();

            gti.AAAAAAAAAAAAAAAAig(vi, TypeOfPassengers.NoMatter);
        }

        /// <summary>
        /// Codes 0 to 3 map to forward, back, left and right; val is stored as the held state, and
        /// Update turns the flags into Rotate inputs.
        /// </summary>
        public void OnInput(int act, bool val)
        {
            switch (act)
            {
                case 0:
                    isForward = val;
                    break;

                case 1:
                    isBack = val;
                    break;

                case 2:
                    isLeft = val;
                    break;

                case 3:
                    isRight = val;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Resyncs cached angle, height and magnet rotation from the transforms after something
        /// else moved them; MyCraneScenario calls it in Awake.
        /// </summary>
        public void OnRecover()
        {
            currAngle = shoulder.localRotation.eulerAngles.y;
            currPos = magnet.localPosition.y;
            MagnetHeight = currPos;
            magnetCurrRot = magnet.localRotation.eulerAngles.y;
        }

        void Update()
        {
            currAngle = shoulder.localRotation.eulerAngles.y;
            currPos = magnet.localPosition.y;
            MagnetHeight = currPos;

            if (!isResetting)
            {
                if (!blockControl)
                {
                    // Forward wins over back, and right over left, when both are held.
                    Rotate(isForward ? 1f : isBack ? -1f : 0f, isRight ? 1f : isLeft ? -1f : 0f);

                    if (Input.GetKey(KeyCode.Space))
                    {
                        Drop();
                    }
                }
            }
            else
            {
                // Homing continues while the angle or the height is more than 0.01 away from
                // startAngle or upPos.
                if (currAngle - startAngle > 0.01f || currAngle - startAngle < -0.01f
                    || currPos - upPos > 0.01f || currPos - upPos < -0.01f)
                {
                    // GetAngleAbs is the offset from startAngle in the range 0 to 360. Offsets of
                    // 180 or more turn positively toward 360, and smaller ones turn negatively
                    // toward 0, each at 0.2 of rotSpeed (24 degrees per second at 120). Offsets
                    // under 0.5 or above 359.5 snap straight to startAngle.
                    if (GetAngleAbs() >= 180f && GetAngleAbs() <= 359.5f)
                    {
                        // Vertical input is at least 2, so the magnet rises at twice vertSpeed or
                        // more until Rotate clamps it at upPos.
                        Rotate(Mathf.Max(2f, currPos - upPos), Mathf.Min(0.2f, GetAngleAbs()));
                    }
                    else if (GetAngleAbs() < 180f && GetAngleAbs() >= 0.5f)
                    {
                        Rotate(Mathf.Max(2f, currPos - upPos), Mathf.Max(-0.2f, -GetAngleAbs()));
                    }
                    else
                    {
                        shoulder.localRotation = Quaternion.Euler(0f, startAngle, 0f);
                        Rotate(Mathf.Max(2f, currPos - upPos), 0f);
                    }
                }
                else
                {
                    isResetting = false;
                }
            }
        }

        public void Drop()
        {
            if (currCargo == null) return;

            if (link)
            {
                Destroy(link);
            }

            OnDropped.Invoke(currCargo.transform);
            currCargo = null;
            StartCoroutine(Malfunction());
        }

        public void Reset()
        {
            isResetting = true;
        }

        public void Rotate(float vert, float hor)
        {
            // Horizontal

            if (hor != 0f)
            {
                // Angle accumulates in degrees: hor 1 at rotSpeed 120 over a 0.02 s frame adds
                // 2.4.
                currAngle += (hor * Time.deltaTime * rotSpeed);
                shoulder.localRotation = Quaternion.Euler(0f, currAngle, 0f);
            }

            // Vertical

            if (vert != 0f)
            {
                currPos += Time.deltaTime * vertSpeed * vert;

                // Clamps to upPos first, then downPos, so downPos wins if the two ever cross.
                if (currPos > upPos)
                {
                    currPos = upPos;
                }
                if (currPos < downPos)
                {
                    currPos = downPos;
                }

                MagnetHeight = currPos;

                magnet.localPosition = currPos * vUp;
                // The rope is centred halfway to the magnet, and its Y scale follows the magnet's
                // distance while X and Z scale stay 1.
                rope.localPosition = currPos * vUp / 2f;
                rope.localScale = Mathf.Abs(rope.localPosition.y / 3.110673f) * vUp + vRight + vForw;
            }
        }

        public void TakeCargo(Rigidbody cargo)
        {
            // Ignored during the second after a drop, while already holding cargo, or for a null
            // body.
            if (blockTracking || (currCargo != null) || cargo == null) return;

            currCargo = cargo;
            StartCoroutine(Capturing());
        }

        IEnumerator Capturing()
        {
            blockControl = true;

            Vector3 startP = currCargo.transform.position;
            // The target puts the cargo under the magnet: the magnet position plus the bottom of
            // the magnet mesh bounds, minus the cargo collider's half height and its centre of
            // mass.
            Vector3 endP = magnet.position + (mMesh.bounds.center - mMesh.bounds.extents.y * vUp)
                - ((currCargo.GetComponent<Collider>().bounds.extents.y * vUp + currCargo.centerOfMass));
            bool wereKin = currCargo.isKinematic;
            // The cargo is kinematic while moved, so physics doesn't pull against the scripted
            // motion; the original flag is restored once the joint holds it.
            currCargo.isKinematic = true;

            float timePas = 0f;
            while (timePas < 0.25f)
            {
                yield return null;
                timePas += Time.deltaTime;
                // timePas * 4 reaches 1 at 0.25 s, so the pull takes a quarter second, and Lerp
                // clamps any overshoot on the last frame.
                currCargo.transform.position = Vector3.Lerp(startP, endP, timePas * 4f);
            }

            link = magnet.gameObject.AddComponent<FixedJoint>();
            link.connectedBody = currCargo;
            // A very high break force; if it still breaks, Unity raises OnJointBreak on the
            // magnet's GameObject.
            link.breakForce = 2e9f;
            currCargo.isKinematic = wereKin;
            blockControl = false;

            if (OnPickedUp != null)
            {
                OnPickedUp.Invoke(currCargo.transform);
            }
        }

        public IEnumerator Malfunction()
        {
            blockTracking = true;
            yield return new WaitForSeconds(1f);
            blockTracking = false;
        }

        public float GetPos()
        {
            return currPos;
        }

        public float GetAngleAbs()
        {
            // The offset from startAngle is wrapped into 0 to 360: with start 10, current 350
            // gives 340, and current 5 gives -5, then 355.
            float ang = shoulder.localRotation.eulerAngles.y - startAngle;
            if (ang < 0f)
            {
                ang = 360f + ang;
            }

            return ang;
        }

        public void Attach(GameObject cont1)
        {
            cont = cont1.transform;
            // The previous parent is kept only when the container isn't already under the magnet,
            // so Attach called every frame still leaves the original parent for Detach.
            if (cont.parent != magnet)
            {
                oldParent = cont.parent;
            }
            cont.SetParent(magnet);
        }

        public void Detach()
        {
            // The null guard makes repeated Detach calls do nothing once the container is
            // released.
            if (cont == null) return;

            cont.SetParent(oldParent);
            cont = null;
        }

        public void RotateMagnet(float turn)
        {
            // The magnet spins about Y at rotSpeed degrees per second, separately from the arm.
            magnetCurrRot += (turn * Time.deltaTime * rotSpeed);
            magnet.localRotation = Quaternion.Euler(0f, magnetCurrRot, 0f);
        }
    }
}
