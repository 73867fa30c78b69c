/*
 * Drives a GtaStyleCarController along the ordered Points. Start takes the nearest point and the
 * one after it as the current segment. Update moves the segment forward when the car passes its
 * end and back when the car falls behind its start. Steering is the sideways share of the
 * direction from Prev to the car, and gas drops as steering grows.
 */
using UnityEngine;

public class TestWaypoints : MonoBehaviour
{
    public Transform[] Points;

    public Transform Prev;
    public Transform Cur;
    public Transform Next;

    int cur;
    int prev;
    int next;

    GtaStyleCarController car;

    // Use this for initialization
    void Start()
    {
        car = GetComponent<GtaStyleCarController>();

        float min = float.MaxValue;
        int near = 0;
        for (int i = 0; i < Points.Length; i++)
        {
            if ((Points[i].position - transform.position).sqrMagnitude < min)
            {
                min = (Points[i].position - transform.position).sqrMagnitude;
                near = i;
            }
        }

        // If the nearest point is the last one, the segment moves back one so that Cur still has a
        // valid index; with 5 points and nearest index 4, Prev becomes 3 and Cur 4. At least two
        // points are needed.
        if (near + 1 == Points.Length)
        {
            near--;
        }

        prev = near;
        cur = near + 1;

        Cur = Points[cur];
        Prev = Points[prev];
    }

    /// <summary>
    /// Returns the local x part of the unit vector from Prev to the car, which lies between -1 and
    /// 1. It returns 0 when the car is within 0.001 units of Prev.
    /// </summary>
    float Value()
    {
        Transform direction = Prev;

        Vector3 relative = transform.position - direction.position;
        float length = relative.magnitude;
        if (length < 0.001f)
            return 0f;

        float invLength = 1f / length;
        relative = transform.InverseTransformDirection(relative);

        Debug.DrawLine(transform.position, transform.position + relative * 10, Color.cyan);
        relative.x *= invLength;
        relative.y *= invLength;
        relative.z *= invLength;

        return relative.x;
    }

    // Update is called once per frame
    void Update()
    {
        Debug.DrawLine(Prev.position, Cur.position, Color.blue);
        Debug.DrawLine(transform.position, Cur.position, Color.red);

        // All three are squared distances: a is the segment length, b is car to Cur, c is car to
        // Prev.
        float a = (Prev.position - Cur.position).sqrMagnitude;
        float b = (transform.position - Cur.position).sqrMagnitude;
        float c = (transform.position - Prev.position).sqrMagnitude;

        // The segment advances once the car is farther from Prev than the segment is long and
        // within 2 units of Cur (4 is 2 squared). It steps back when the car is nearer Prev than
        // that length but farther from Cur. The end indices block either move.
        if (c > a && b < 4)
        {
            if (cur + 1 != Points.Length)
            {
                prev = cur;
                cur = cur + 1;

                Cur = Points[cur];
                Prev = Points[prev];
            }
        }
        else if (c < a && b > a)
        {
            if (prev - 1 != -1)
            {
                cur = prev;
                prev = prev - 1;

                Cur = Points[cur];
                Prev = Points[prev];
            }
        }

        car.steerInput = Value();
        if (car.steerInput < -1)
            car.steerInput = -1;
        if (car.steerInput > 1)
            car.steerInput = 1;

        // Gas falls linearly from 1 with no steering to 0.75 at full steering in either direction;
        // a steer of -0.4 gives 0.9.
        car.gasInput = (1 - (0.25f) *(car.steerInput < 0 ? -car.steerInput : car.steerInput));
    }
}
