/*
 * Frames a world target on screen with four corner markers. Each Update with a target moves this
 * RectTransform to the target's screen point, then places the corners with UpdateMarkers. The
 * frame size is taken once from the target's CapsuleCollider and is reset only when target becomes
 * null, so a new target set straight over an old one keeps the old size and collider. highlighted,
 * set by HideShoot, decides whether the markers' ColorAnimation runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewTargeter : MonoBehaviour
{
    public RectTransform[] ImageMarkers;
    /// <summary>
    /// Start fills this from ImageMarkers index by index. UpdateMarkers computes exactly four
    /// corners, so ImageMarkers may hold at most four entries, in the order top-right, top-left,
    /// bottom-right, bottom-left on screen.
    /// </summary>
    public ColorAnimation[] ImageAnimation = new ColorAnimation[4];
    public Camera combatCam;
    public GameObject target;
   
    private RectTransform rectTransform;
    public bool highlighted;
    private float markerWidth;
    private float markerHeight;
    private CapsuleCollider targetCollider;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        markerHeight = markerWidth = 0;

        for(int i = 0; i < ImageMarkers.Length; ++i)
        {
            // Markers stay hidden until a target's collider has been measured.
            ImageMarkers[i].gameObject.SetActive(false);
            ImageAnimation[i] = ImageMarkers[i].GetComponent<ColorAnimation>();
            if (ImageAnimation[i]) ImageAnimation[i].enabled = false;
        }
    }

    private void Update()
    {
        if(target != null)
        {
            rectTransform.position = combatCam.WorldToScreenPoint(target.transform.position);

            // Measures only while the size is zero, so a collider with zero radius or height is
            // measured again every frame.
            if (markerHeight == 0f  || markerWidth == 0f )
            {
                if (!targetCollider)
                {
                    targetCollider = target.GetComponentInParent<CapsuleCollider>();
                }

                if(targetCollider)
                {
                    // 5% larger than the collider. For example, radius 0.3 and height 2 give a
                    // half-width of 0.315 on each side and a height of 2.1.
                    markerWidth = targetCollider.radius * 1.05f;
                    markerHeight = targetCollider.height * 1.05f;

                    for (int i = 0; i < ImageMarkers.Length; ++i)
                    {
                        ImageMarkers[i].gameObject.SetActive(true);
                        // Markers are shown, but animated only when highlighted.
                        if (ImageAnimation[i]) ImageAnimation[i].enabled = highlighted;
                    }
                }

            }

            UpdateMarkers();
        }
        else if(markerHeight != 0f || markerWidth != 0f)
        {
            // Zeroing the size makes the next target be measured again.
            markerHeight = markerWidth = 0f;
            SetMarkersVisible(false);
        }
    }

    public void SetMarkersVisible(bool visible)
    {
        for (int i = 0; i < ImageMarkers.Length; ++i)
        {
            if (!visible)
            {
                // When hiding, the animation stops before its marker is deactivated; showing
                // starts the animation whatever highlighted is.
                if (ImageAnimation[i]) ImageAnimation[i].enabled = false;
                ImageMarkers[i].gameObject.SetActive(false);
            }
            else
            {
                ImageMarkers[i].gameObject.SetActive(true);
                if (ImageAnimation[i]) ImageAnimation[i].enabled = visible;
            }
        }
    }

    /// <summary>
    /// Stops the markers' animation, the prompt to shoot at the target, or lets it run again.
    /// </summary>
    public void HideShoot(bool hide)
    {
        // Changes only the animation and the flag that the next measurement uses; marker
        // visibility is left as it is.
        highlighted = !hide;
        for (int i = 0; i < ImageMarkers.Length; ++i)
        {
            if (ImageAnimation[i]) ImageAnimation[i].enabled = !hide;
        }
    }

    private void UpdateMarkers()
    {
        Transform TargetObj = target.transform;
        Vector3 up = Vector3.up;

        // Horizontal axis across the view. For a camera looking along +z, Cross((0,0,1), up) is
        // (-1,0,0), the camera's left, so subtracting it moves right.
        Vector3 normalized = Vector3.Cross(TargetObj.position - combatCam.transform.position, up).normalized;

        Vector3[] all_markers_positon = new Vector3[4];

        // Corners lie 0.3 × markerHeight above and 0.4 × markerHeight below the target's pivot;
        // with height 2.1 that is about 0.63 up and 0.84 down.
        all_markers_positon[0] = combatCam.WorldToScreenPoint(TargetObj.position - normalized * markerWidth + up * markerHeight * 0.3f);
        all_markers_positon[1] = combatCam.WorldToScreenPoint(TargetObj.position + normalized * markerWidth + up * markerHeight * 0.3f);
        all_markers_positon[2] = combatCam.WorldToScreenPoint(TargetObj.position - normalized * markerWidth - up * markerHeight * 0.4f);
        all_markers_positon[3] = combatCam.WorldToScreenPoint(TargetObj.position + normalized * markerWidth - up * markerHeight * 0.4f);

        // Each pair of corners takes its outer value: the right corners share the larger x, the
        // left ones the smaller x, the top ones the larger y and the bottom ones the smaller y.
        // This keeps the frame an upright rectangle when perspective skews it.
        if (all_markers_positon[0].x < all_markers_positon[2].x)
        {
            all_markers_positon[0].x = all_markers_positon[2].x;
        }
        else
        {
            all_markers_positon[2].x = all_markers_positon[0].x;
        }
        if (all_markers_positon[1].x > all_markers_positon[3].x)
        {
            all_markers_positon[1].x = all_markers_positon[3].x;
        }
        else
        {
            all_markers_positon[3].x = all_markers_positon[1].x;
        }
        if (all_markers_positon[0].y < all_markers_positon[1].y)
        {
            all_markers_positon[0].y = all_markers_positon[1].y;
        }
        else
        {
            all_markers_positon[1].y = all_markers_positon[0].y;
        }
        if (all_markers_positon[2].y < all_markers_positon[3].y)
        {
            all_markers_positon[3].y = all_markers_positon[2].y;
        }
        else
        {
            all_markers_positon[2].y = all_markers_positon[3].y;
        }

        for(int i = 0; i < ImageMarkers.Length; ++i)
        {
            // The screen-pixel results are written straight to each marker's position.
            ImageMarkers[i].position = all_markers_positon[i];
        }
    }
}
