/*
 * Watches a vehicle Rigidbody and raises OnFall once it has stayed nearly still while tipped over
 * for actionDelay seconds, then re-arms for the next countdown. FlipUpright and DestroyVehicle are
 * separate public actions. Setting Target enables or disables the component along with it.
 */
using UnityEngine;
using UnityEngine.Events;

public class CarFliper : MonoBehaviour
{
    [SerializeField]
    private float actionDelay = 5f;
    [SerializeField]
    private bool GetInChildrenIfNull = true;
    [SerializeField]
    private Rigidbody thisRB;
    private Transform targRB;
    public UnityEvent OnFall;
    private float timer;

    public Rigidbody Target
    {
        get
        {
            return thisRB;
        }
        set
        {
            thisRB = value;
            if (thisRB != null)
            {
                enabled = true;
                targRB = thisRB.transform;
            }
            else
            {
                enabled = false;
                targRB = null;
            }
        }
    }

    private void OnEnable()
    {
        timer = actionDelay;
        // With no Rigidbody assigned, the child search goes through Target, which disables the
        // component when none is found.
        if ((GetInChildrenIfNull && thisRB == null))
        {
            Target = GetComponentInChildren<Rigidbody>();
        }
        else if (thisRB != null)
        {
            targRB = thisRB.transform;
        }
    }

    private void Update()
    {
        if (thisRB == null)
        {
            enabled = false;
            return;
        }
        // This means a speed below about 0.32 (0.1 squared) and a local up more than 60° away from
        // world up, since cos 60° is 0.5.
        if (thisRB.velocity.sqrMagnitude < 0.1f && Vector3.Dot(targRB.up, Vector3.up) < 0.5f)
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                timer = actionDelay;
                if (OnFall != null)
                {
                    OnFall.Invoke();
                }
            }
        }
        else
        {
            // Any frame that is moving or upright restores the full delay, so only an unbroken
            // spell of lying still counts.
            if (timer < actionDelay)
            {
                timer = actionDelay;
            }
        }
    }

    public void FlipUpright()
    {
        // Keeps the heading from forward while forward is more than about 26° from vertical. A car
        // standing on its nose or tail uses the reversed up vector instead, which then points
        // horizontally along its old heading. Only the rotation is set; position and velocity stay
        // as they were.
        if (Vector3.Dot(targRB.forward, Vector3.up) < 0.9f && Vector3.Dot(targRB.forward, Vector3.up) > -0.9f)
        {
            targRB.rotation = Quaternion.LookRotation(new Vector3(targRB.forward.x, 0f, targRB.forward.z), Vector3.up);
        }
        else
        {
            targRB.rotation = Quaternion.LookRotation(new Vector3(-targRB.up.x, 0f, -targRB.up.z), Vector3.up);
        }
    }

    public void DestroyVehicle()
    {
        IDamageReceiver component = GetComponent<IDamageReceiver>();
        if (component != null)
        {
            component.SetDamage(9999999f, true, null, null);
        }
    }
}
