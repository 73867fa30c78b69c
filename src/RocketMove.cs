/*
 * Drives a rocket that gets an impulse when it spawns and explodes when it hits something or when
 * its lifetime runs out. The explosion spawns an effect, then damages and pushes each Healther or
 * CarLife found within forceDistance, and destroys the rocket.
 */
using UnityEngine;

public class RocketMove : MonoBehaviour {

    [Header("Parameters: ")]
    public float LifeTime = 10f;
    public float Speed = 20f;
    public float Damage = 50f;
    private float forceDistance = 7.5f;
    
    [Header("Movement: ")]
    public Vector3 Dir = new Vector3(0f, 0f, 1f);
    public bool isLocal;

    Transform tr;
    Rigidbody rb;

    private float timer;
    
    private bool isActiveRocket = true;

    [Header("Explosion: ")]
    public GameObject Explosion;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        tr = GetComponent<Transform>();
    }

    private void Start()
    {
        if (rb)
        {
            // The impulse is applied once, in local space, and is scaled by 0.05; after that the
            // rigidbody moves on by physics alone.
            rb.AddRelativeForce(Dir * 0.05f, ForceMode.Impulse);
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        // isActiveRocket keeps the lifetime check from exploding the rocket a second time.
        if (timer >= LifeTime && isActiveRocket)
        {

            Explode();
        }
    }

    private void OnCollisionEnter(Collision coll)
    {
        if(isActiveRocket)
        {
            Explode();
        } else
        {
            // A collision after the rocket has exploded only destroys the rocket object.
            Destroy(gameObject);
        }
    }
    
    void Explode ()
    {
        // Cleared first, because Destroy is deferred, and collisions or Update in the same frame
        // must not explode the rocket again.
        isActiveRocket = false;
        
        Instantiate(Explosion, tr.position, tr.rotation);
        
        Collider[] hitColliders = Physics.OverlapSphere(tr.position, forceDistance);
        int i = hitColliders.Length;
        if (i > 0)
        {
            float dist;
            
            for (int j = 0; j < i; j++)
            {
                Healther he = hitColliders[j].GetComponent<Healther>();
                
                if (he != null)
                {

                    dist = (tr.position - hitColliders[j].transform.position).magnitude;

                    // Distance is clamped to at least 1 so damage never goes above Damage. With
                    // Damage 50: at 0.4 units it deals 50, at 3 units (int)16.67 = 16, at 5 units
                    // 10.
                    if(dist < 1f)
                    {
                        dist = 1f;
                    }

                    int damageInt = (int)(Damage / dist);
                    
                    he.setDamage(damageInt, true, null, null);
                    // Only targets that are still alive after the damage get pushed, as an impulse
                    // scaled by their mass with an upward lift of 1.
                    if (he.HP > 0)
                    {
                        Rigidbody rbHLL = he.GetComponent<Rigidbody>();
                        if (rbHLL)
                        {

                            rbHLL.AddExplosionForce(rbHLL.mass * 10f, tr.position, forceDistance, 1, ForceMode.Impulse);
                        }
                    }
                }
                else
                {
                    CarLife cl = hitColliders[j].GetComponent<CarLife>();
                    if(cl != null)
                    {
                        dist = (tr.position - hitColliders[j].transform.position).magnitude;

                        float damageInt = Damage / ((dist < 1f) ? 1f : dist);
                        
                        cl.SetDamage(damageInt);
                        
                        Rigidbody rbHLL = cl.GetComponent<Rigidbody>();
                        if (rbHLL)
                        {
                            

                            // Cars take float damage with no truncation. The push uses a jittered
                            // point slightly below the car, and its radius shrinks as the distance
                            // grows, e.g. 7.5 - 3 = 4.5.
                            rbHLL.AddExplosionForce(Damage * rbHLL.mass, hitColliders[j].transform.position - Random.insideUnitSphere * 1.5f - Vector3.up * 0.5f, forceDistance - dist);
                        }
                    }
                }
            }
        }

        Destroy(gameObject);
    }
}
