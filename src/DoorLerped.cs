/*
 * Moves doorObj between the poses of two reference transforms over doorTime seconds, shaped by
 * doorCurve. OpenDoor and CloseDoor switch the NavMeshObstacle, fire the start callback, stop any
 * running move and start step. step reads the state to choose its target, and when it finishes it
 * sets the final state and fires the end callback. ImmediateCloseDoor snaps straight to the closed
 * pose instead. A move reversed mid-way starts from the current pose.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class DoorLerped : MonoBehaviour {

	[SerializeField]
	private NavMeshObstacle obstacle;
	[SerializeField]
	private Transform doorObj;
	[SerializeField]
	private Transform doorClosed;
	[SerializeField]
	private Transform doorOpened;
	
	public float doorTime = 5f;
    [SerializeField]
    private AnimationCurve doorCurve = AnimationCurve.Linear(0, 0, 1, 1);

	/// <summary>
	/// A move that is interrupted fires its start callback but never its end callback, so
	/// OnOpenStart can be followed by OnCloseStart with no OnOpenEnd between them.
	/// </summary>
	public Action OnOpenStart, OnOpenEnd, OnCloseStart, OnCloseEnd;

	private Coroutine DoorMovement;
	/// <summary>
	/// Starts at Close, the first enum value, whatever pose doorObj has, so CloseDoor does nothing
	/// on a new door until it has been opened.
	/// </summary>
	private State state;

    /// <summary>
    /// True only once an open has finished, not while the door is still Opening.
    /// </summary>
    public bool isOpen {
        get {
            return state == State.Open;
        }
    }
	[ContextMenu("OpenDoor")]
	public void OpenDoor() {
		if (state == State.Open || state == State.Opening) {
			return;
		}
		// The obstacle is cleared as soon as opening begins, not when the door is fully open.
		obstacle.enabled = false;
		state = State.Opening;
		if (OnOpenStart != null) {
			OnOpenStart();
		}
		if (DoorMovement != null) {
			StopCoroutine(DoorMovement);
		}
		DoorMovement = StartCoroutine(step());
	}

	[ContextMenu("CloseDoor")]
	public void CloseDoor() {
		if (state == State.Close || state == State.Closing) {
			return;
		}
		obstacle.enabled = true;
		state = State.Closing;
		if (OnCloseStart != null) {
			OnCloseStart();
		}
		if (DoorMovement != null) {
			StopCoroutine(DoorMovement);
		}
        // On an inactive object no coroutine is started: the state stays Closing, the door does
        // not move and OnCloseEnd does not fire.
        if (gameObject.activeInHierarchy) {
            DoorMovement = StartCoroutine(step());
        }
    }

	[ContextMenu("ImmediateCloseDoor")]
	public void ImmediateCloseDoor() {
		if (state == State.Close) {
			return;
		}
		obstacle.enabled = true;
		// OnCloseStart fires only if a close was not already under way, so a close in progress
		// does not report its start twice.
		if (state != State.Closing) {
			state = State.Closing;
			if (OnCloseStart != null) {
				OnCloseStart();
			}
		}
		state = State.Close;
		if (DoorMovement != null){
			StopCoroutine(DoorMovement);
		}
        set(doorClosed.position, doorClosed.rotation, doorClosed.localScale);
		if (OnCloseEnd != null) {
			OnCloseEnd();
		}
    }
	
	private IEnumerator step() {
		bool open = state == State.Opening;
        Vector3 stPos = doorObj.position;
        Vector3 stSca = doorObj.localScale;
        Quaternion stRot = doorObj.rotation;
        Vector3 enPos = open ? doorOpened.position : doorClosed.position;
        Vector3 enSca = open ? doorOpened.localScale : doorClosed.localScale;
        Quaternion enRot = open ? doorOpened.rotation : doorClosed.rotation;
        // Parts already at the target are never written by the loop, and timeCap counts them as
        // done.
        bool chPos = doorObj.position != enPos, chRot = doorObj.rotation != enRot, chSca = doorObj.localScale != enSca;

        float timePassed = 0f;
		// Time is cut by the progress already made along the path, so a reversed door finishes in
		// proportion. Example: doorTime 5 with the door halfway gives 2.5 s. An unchanged part
		// counts as done (1), so with nothing to move timeCap is 0 and the loop is skipped.
		float timeCap = doorTime - doorTime * (!open ? Mathf.Min(
            new[] { chPos ? getLerpedValue(doorOpened.position, doorClosed.position, doorObj.position) : 1f,
                chRot ? getLerpedValue(doorOpened.rotation, doorClosed.rotation, doorObj.rotation) : 1f,
                chSca ? getLerpedValue(doorOpened.localScale, doorClosed.localScale, doorObj.localScale) : 1f,
                1f }) :
            Mathf.Min(new[] {   chPos ? getLerpedValue(doorClosed.position, doorOpened.position, doorObj.position) : 1f,
                                chRot ? getLerpedValue(doorClosed.rotation, doorOpened.rotation, doorObj.rotation) : 1f,
                                chSca ? getLerpedValue(doorClosed.localScale, doorOpened.localScale, doorObj.localScale) : 1f,
                                1f }));        
        while (timePassed < timeCap) {
            yield return null;
            timePassed += TimeManager.TimeDeltaTime;
            if (chPos) doorObj.position = Vector3.Lerp(stPos, enPos, doorCurve.Evaluate(timePassed / timeCap));
            if (chRot) doorObj.rotation = Quaternion.Lerp(stRot, enRot, doorCurve.Evaluate(timePassed / timeCap));
            if (chSca) doorObj.localScale = Vector3.Lerp(stSca, enSca, doorCurve.Evaluate(timePassed / timeCap));
        }
        set(enPos, enRot, enSca);
        state = open ? State.Open : State.Close;
        Action onEnd = open ? OnOpenEnd : OnCloseEnd;
        if (onEnd != null) {
            onEnd();
        }
    }

    private void set(Vector3 position, Quaternion rotation, Vector3 scale) {
        doorObj.position = position;
        doorObj.rotation = rotation;
        doorObj.localScale = scale;
    }
    /// <summary>
    /// Projects point onto the line from A to B and returns its place as a fraction, with 0 at A
    /// and 1 at B. Example: A (0,0,0), B (2,0,0) and point (1,5,0) give 2 / 4 = 0.5. The result is
    /// not clamped, and it is 0 when A equals B.
    /// </summary>
    private float getLerpedValue(Vector3 A, Vector3 B, Vector3 point) {
        B.x -= A.x;
        B.y -= A.y;
        B.z -= A.z;
        point.x -= A.x;
        point.y -= A.y;
        point.z -= A.z;
        float dot = B.x * B.x + B.y * B.y + B.z * B.z;
        if (dot == 0) {
            return 0;
        }
        return (point.x * B.x + point.y * B.y + point.z * B.z) / dot;
    }
    /// <summary>
    /// The share of the turn from A to B that rotation has made, where 0 is A and 1 is B. It
    /// returns 0 when A equals B.
    /// </summary>
    private float getLerpedValue(Quaternion A, Quaternion B, Quaternion rotation) {
        float angle = Quaternion.Angle(A, B);
        if (angle == 0) {
            return 0;
        }
        return Quaternion.Angle(A, rotation) / angle;
    }
    private enum State {
		Close,
		Closing,
		Open,
		Opening
	}
}
