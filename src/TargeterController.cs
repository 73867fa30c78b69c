/*
 * Frames a target on screen with four corner markers, following it through combatCam every frame.
 * Start hides the markers and caches each one's AnimationsInCanvas into ImageAnimation, which
 * every later loop reads by the same index. Update tracks the target, measures it once from a
 * CapsuleCollider on the target or a parent, then calls AutoPlace to project that size into the
 * four corner positions. The highlighted flag drives both the highlight object and whether the
 * corner animations run.
 */
using UnityEngine;

public class TargeterController : MonoBehaviour {

	public Camera combatCam;
	public GameObject target;
    public GameObject highlight;
    public RectTransform[] ImageMarkers = new RectTransform[4];

    [HideInInspector]
    public AnimationsInCanvas[] ImageAnimation = new AnimationsInCanvas[4];

    private RectTransform myTransform;
	public bool highlighted;

	/// <summary>
	/// Zero means the current target has not been measured yet, so Update keeps looking for a
	/// capsule until both sizes are nonzero.
	/// </summary>
	private float targetWidth;
    private float targetHeight;

	private CapsuleCollider capsule;
	/// <summary>
	/// Remembers which target the cached capsule and sizes belong to, so a change of target can be
	/// detected.
	/// </summary>
	private GameObject measuredTarget;

    void Awake()
	{
		myTransform = GetComponent<RectTransform>();
	}

	// Use this for initialization
	void Start () 
	{
        if (highlight != null)
        {
            highlight.SetActive(highlighted);
        }
        
        targetHeight = 0;
        targetWidth = 0;

        for (int i = 0; i < ImageMarkers.Length; i++)
        {
            ImageMarkers[i].gameObject.SetActive(false);
            ImageAnimation[i] = ImageMarkers[i].GetComponent<AnimationsInCanvas>();
            if (ImageAnimation[i])
                ImageAnimation[i].enabled = false;
        }
    }

	// Update is called once per frame
	void Update () 
	{
        if (highlight != null)
        {

            if (!highlighted && highlight.activeSelf)
            {//if is lit but shouldn't be got shut of
                highlight.SetActive(false);
            }
            else if (highlighted && !highlight.activeSelf)
            {//if isn't lit but should be
                highlight.SetActive(true);
            }

        }
        if (target != null)
		{
			// On a new target, the old measurements are discarded and the markers hidden; they
			// reappear only once the new target's capsule is found.
			if (target != measuredTarget)
			{
				measuredTarget = target;
				capsule = null;
				targetHeight = 0;
				targetWidth = 0;
				TurnOn(false);
			}
			myTransform.position = combatCam.WorldToScreenPoint(target.transform.position);
			if (targetHeight == 0 || targetWidth == 0)
			{
				if(capsule == null)
				{
					capsule = target.GetComponentInParent<CapsuleCollider>();
				}

				if (capsule != null)
				{
					// Pads the capsule by 5%: a radius of 0.5 and a height of 2 give 0.525 and
					// 2.1.
					targetWidth = capsule.radius*1.05f;
					targetHeight = capsule.height*1.05f;
                    for (int i = 0; i < ImageMarkers.Length; i++)
                    {
                        ImageMarkers[i].gameObject.SetActive(true);
                        // Animations are started only if the target is highlighted at the moment
                        // it is measured.
                        if (ImageAnimation[i])
                            ImageAnimation[i].enabled = highlighted;
                    }

                }
                    
			}

			AutoPlace();
		}
		else
		{
			// Resets only once after the target is cleared, because afterwards both sizes are
			// already zero.
			if(targetHeight != 0 || targetWidth != 0)
			{
				targetHeight = 0;
				targetWidth = 0;
                TurnOn(false);
            }
		}
	}

    /// <summary>
    /// When turning off, each marker's animation is disabled before the marker is hidden; turning
    /// on does the reverse.
    /// </summary>
    public void TurnOn(bool light)
    {
        for (int i = 0; i < ImageMarkers.Length; i++)
        {
            if (!light)
            {
                if (ImageAnimation[i])
                    ImageAnimation[i].enabled = false;
                ImageMarkers[i].gameObject.SetActive(false);
            }
            else
            {
                ImageMarkers[i].gameObject.SetActive(true);
                if (ImageAnimation[i])
                    ImageAnimation[i].enabled = light;
            }
        }
    }

    /// <summary>
    /// Stops each marker's animation but leaves the markers themselves visible.
    /// </summary>
    public void SecreteFireIndicators()
    {
        for (int i = 0; i < ImageMarkers.Length; i++)
        {
            if (ImageAnimation[i])
            {
                ImageAnimation[i].AAAAAAAAAAAAAAAAAAAAAhj();
                ImageAnimation[i].enabled = false;
            }
        }

    }

	void AutoPlace()
	{
		//target width is the radius of the capsule, so half its width
		//target height is the full height of the capsule
		//y-axis is up-down
		//x-axis is left-right

		Transform player = target.transform;
		Vector3 positionUp = Vector3.up;
        // Crossing the camera-to-target direction with up gives a horizontal unit vector across
        // the view, along which half the width is laid out.
        Vector3 YowWidth = (Vector3.Cross((player.position - combatCam.transform.position), Vector3.up)).normalized;
		//above is finding the vector perpendicular to the player's vector and up
		//which will indicate half of the width of the player on the screen

		Vector3[] corners = new Vector3[4];
		// The top corners sit a third of the height above the pivot, the bottom ones two thirds
		// below: with a height of 2.1, that is +0.693 and -1.386.
		corners[0] = combatCam.WorldToScreenPoint(player.position-YowWidth*targetWidth+positionUp*targetHeight*0.33f);
		corners[1] = combatCam.WorldToScreenPoint(player.position+YowWidth*targetWidth+positionUp*targetHeight*0.33f);
		corners[2] = combatCam.WorldToScreenPoint(player.position-YowWidth*targetWidth-positionUp*targetHeight*0.66f);
		corners[3] = combatCam.WorldToScreenPoint(player.position+YowWidth*targetWidth-positionUp*targetHeight*0.66f);
		
		// These four steps make the projected points an axis-aligned rectangle. Corners 0 and 2
		// take the larger of their x values, 1 and 3 the smaller, 0 and 1 the larger y, and 2 and
		// 3 the smaller.
		if (corners[0].x < corners[2].x)
			corners[0].x = corners[2].x;
		else
			corners[2].x = corners[0].x;
		
		if (corners[1].x > corners[3].x)
			corners[1].x = corners[3].x;
		else
			corners[3].x = corners[1].x;
		
		if (corners[0].y < corners[1].y)
			corners[0].y = corners[1].y;
		else
			corners[1].y = corners[0].y;
		
		if (corners[2].y < corners[3].y)
			corners[3].y = corners[2].y;
		else
			corners[2].y = corners[3].y;

		
		ImageMarkers[0].position = corners[0];
		ImageMarkers[1].position = corners[1];
		ImageMarkers[2].position = corners[2];
		ImageMarkers[3].position = corners[3];
	}
}
