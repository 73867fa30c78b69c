/*
 * Keeps an object glued to a target's position each frame once Init is called, and destroys itself
 * when the target is gone.
 */
using UnityEngine;

public class IconFollower : MonoBehaviour
{	
    Transform target;
    private Transform myTransform;
    bool isActive;

    public IconFollower()
    {
    }	

    ~IconFollower()
    {
    }

    /// <summary>
    /// Snaps to the target immediately so the first frame is correct.
    /// </summary>
    public void Init ( Transform target )	
    {
        this.target = target;
        myTransform = GetComponent<Transform>();
        myTransform.position = this.target.position;
        isActive = true;
    }

    void Update()
    {
        if(isActive)
        {
            // A destroyed Transform compares equal to null in Unity, so this also fires when the
            // target is destroyed.
            if(target == null)
            {
                GameObject.Destroy(this.gameObject);
                return;
            }

            myTransform.position = target.position;
        }
    }
}
