/*
 * Drives a crane from the keyboard: up and down arrows move the magnet between downPos and upPos,
 * left and right arrows turn the shoulder, and Space releases the cargo. Cargo passed to AddCargo
 * slides under the magnet over a quarter second and is then held by a FixedJoint. Drop removes the
 * joint and ignores new cargo for one second. Reset takes over Update, raising the magnet and
 * turning back to the start angle until both are within 0.01.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PickingCrane : MonoBehaviour
{
	/// <summary>
	/// Set while Link slides the cargo into place, so keys are ignored until the joint exists.
	/// </summary>
	private bool blockControl;
	/// <summary>
	/// Set for one second by Malfunction after a drop, so the released cargo is not grabbed again
	/// at once.
	/// </summary>
	private bool blockTracking;

	public float upPos;
	private float currAngle;
	private float currPos;
	private float startAngle;
	private bool isResetting;
	public float MagnetHeight;

	public event UnityAction OnPickedUp;
	public event UnityAction OnDropped;

	[SerializeField]
	private float rotSpeed = 120f;
	[SerializeField]
	private float drawSpeed = 0.5f;
	[SerializeField]
	private float vertSpeed = 3f;
	public float downPos = 0.5f;
	[SerializeField]
	private Transform shoulder;
	[SerializeField]
	private Transform elbow;
	[SerializeField]
	private Transform ankle;
	[SerializeField]
	private Transform rope;
	[SerializeField]
	private Transform magnet;
	[SerializeField]
	private Rigidbody currCargo;
	[SerializeField]
	private Collider mCol;
	[SerializeField]
	private Mesh mMesh;

	private FixedJoint link;

	private static Vector3 vRight = Vector3.right;
	private static Vector3 vUp = Vector3.up;
	private static Vector3 vForw = Vector3.forward;

	private void Start()
	{
		currPos = magnet.localPosition.y;
		MagnetHeight = currPos;
		startAngle = currAngle = shoulder.localRotation.eulerAngles.y;
	}

	private void Update()
	{
		currAngle = shoulder.localRotation.eulerAngles.y;
		currPos = magnet.localPosition.y;
		MagnetHeight = currPos;
		if (!isResetting)
		{
			if (!blockControl)
			{
				if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.LeftArrow))
				{
					Move(Input.GetKey(KeyCode.UpArrow) ? 1 : Input.GetKey(KeyCode.DownArrow) ? -1 : 0, Input.GetKey(KeyCode.RightArrow) ? 1 : Input.GetKey(KeyCode.LeftArrow) ? -1 : 0);
				}
				if (Input.GetKey(KeyCode.Space))
				{
					Drop();
				}
			}
		}
		else
		{
			if (currAngle - startAngle >= 0.01f || currAngle - startAngle <= -0.01f || currPos - upPos >= 0.01f || currPos - upPos <= -0.01f)
			{
				// getAngle is measured from the start angle in 0..360. At 270 the shoulder turns
				// forward by +0.2 through 360, and at 90 it turns back by -0.2. Within 0.5 of zero
				// it snaps to the start angle.
				if (getAngle() >= 180 && getAngle() <= 359.5f)
				{
					// vert is at least 2, so the magnet keeps rising and Move clamps it at upPos.
					Move(Mathf.Max(2f, currPos - upPos), Mathf.Min(0.2f, getAngle()));
				}
				else if (getAngle() < 180 && getAngle() >= 0.5f)
				{
					Move(Mathf.Max(2f, currPos - upPos), Mathf.Max(-0.2f, -getAngle()));
				}
				else
				{
					shoulder.localRotation = Quaternion.Euler(0, startAngle, 0);
					Move(Mathf.Max(2f, currPos - upPos), 0);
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
		if (currCargo == null)
			return;
		if (link)
		{
			Destroy(link);
		}
		currCargo = null;
		StartCoroutine("Malfunction");
	}

	public void Reset()
	{
		isResetting = true;
	}

	public void Move(float vert, float ang)
	{
		if (ang != 0)
		{
			// ang scales rotSpeed. For example, ang 1 at 120 degrees per second over a 0.02 s
			// frame adds 2.4 degrees.
			currAngle += ang * Time.deltaTime * rotSpeed;
			shoulder.localRotation = Quaternion.Euler(0f, currAngle, 0f);
		}
		if (vert != 0)
		{
			currPos += Time.deltaTime * vertSpeed * vert;
			if (currPos > upPos)
				currPos = upPos;
			if (currPos < downPos)
				currPos = downPos;
			MagnetHeight = currPos;
			// The rope sits halfway down to the magnet, and its y scale follows that height.
			magnet.localPosition = currPos * vUp;
			rope.localPosition = currPos * vUp / 2;
			rope.localScale = Mathf.Abs(rope.localPosition.y / 3.110673f) * vUp + vRight + vForw;
		}
	}

	public void AddCargo(Rigidbody currBox)
	{
		if (blockTracking || currCargo != null || currBox == null)
			return;
		currCargo = currBox;
		StartCoroutine(Link());
	}

	private IEnumerator Link()
	{
		blockControl = true;
		Vector3 startP = currCargo.transform.position;
		Vector3 endP = magnet.position
			+ (mMesh.bounds.center - mMesh.bounds.extents.y * vUp)
			- (currCargo.GetComponent<Collider>().bounds.extents.y * vUp + currCargo.centerOfMass);
		bool wereKin = currCargo.isKinematic;
		currCargo.isKinematic = true;
		float timePas = 0;
		// The lerp factor timePas*4 reaches 1 at 0.25 s. The cargo stays kinematic during this
		// time so physics does not fight the move.
		while (timePas < 0.25f)
		{
			yield return null;
			timePas += Time.deltaTime;
			currCargo.transform.position = Vector3.Lerp(startP, endP, timePas * 4);
		}
		link = magnet.gameObject.AddComponent<FixedJoint>();
		link.connectedBody = currCargo;
		// Joint strength scales with mass. For example, 2 kg of cargo breaks the joint above a
		// force of 4000.
		link.breakForce = currCargo.mass * 2000f;
		currCargo.isKinematic = wereKin;
		blockControl = false;
		if (OnPickedUp != null)
			OnPickedUp.Invoke();
	}

	public IEnumerator Malfunction()
	{
		blockTracking = true;
		yield return new WaitForSeconds(1f);
		blockTracking = false;
	}

	public float getHeight()
	{
		return currPos;
	}

	public float getAngle()
	{
		// Negative differences wrap into 0..360. For example, start 350 and current 10 gives -340,
		// then 20.
		float tAngle = shoulder.localRotation.eulerAngles.y - startAngle;
		if (tAngle < 0)
		{
			tAngle = 360 + tAngle;
		}
		return tAngle;
	}
}
