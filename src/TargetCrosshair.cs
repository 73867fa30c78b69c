/*
 * Shows a lock-on marker in the world above a target transform. Awake stores each child
 * RectTransform's default anchored position and hides the marker. GetTarget shows it above the
 * target and spreads the children outward unless the target is tagged "AI". Update turns the
 * marker toward the camera and LateUpdate keeps it on the target.
 */
using UnityEngine;

public class TargetCrosshair : MonoBehaviour {

    private Transform CamTransform;
    private Transform _transform;
    private Transform ThisTarget;

    public GameObject ParentForTargets;
    private RectTransform[] recTransforms;
    private Vector2[] defPositons;
    private Vector3 offset = Vector3.up; // + heigh

    private void Awake()
    {
        _transform = ParentForTargets.transform;
        // The result includes the parent's own RectTransform if it has one.
        recTransforms = ParentForTargets.GetComponentsInChildren<RectTransform>();
        defPositons = new Vector2[recTransforms.Length];
        for (int i = 0; i < recTransforms.Length; i++)
        {
            defPositons[i] = recTransforms[i].anchoredPosition;
        }

        ParentForTargets.SetActive(false);
    }

    private void Start()
    {
        CamTransform = FreeLookCam.I.camTrans;
    }

    void Update () 
    {
        if (_transform != null)
        {
            // The negated camera forward makes the marker face the camera.
            _transform.forward = -CamTransform.forward;
        }
    }

    private void LateUpdate()
    {
        if (ThisTarget != null && _transform != null)
        {
            // Runs after Update, so the marker follows the target's position for this frame.
            _transform.position = ThisTarget.position + offset;
        }
    }

    public void GetTarget(Transform forTarget)
    {
        if (forTarget != null)
        {
            ThisTarget = forTarget;
            ParentForTargets.SetActive(true);
            _transform.position = ThisTarget.position + offset;
            bool isMask = forTarget.gameObject.CompareTag("AI");
            for (int i = 0; i < recTransforms.Length; i++)
            {
                // Each child is reset to its default position first, so repeated calls don't add
                // the offset twice.
                recTransforms[i].anchoredPosition = defPositons[i];
                if (!isMask)
                {
                    // Example: default (-20, 10) has x < 0 and y >= 0, so it moves by (-500, 150)
                    // to (-520, 160).
                    recTransforms[i].anchoredPosition += new Vector2(defPositons[i].x < 0 ? -500 : 500, defPositons[i].y < 0 ? -50 : 150);
                }
            }
        }
    }

    public void LockLost()
    {
        ThisTarget = null;
        Dissappear();
    }

    public void Dissappear()
    {
        if (ParentForTargets != null)
        {
            ParentForTargets.SetActive(false);
        }
    }
}
