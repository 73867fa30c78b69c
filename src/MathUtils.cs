using UnityEngine;

public class MathUtils
{
    //Forward direction used in calculations
    public const float DEFAULT_DISTANCE_FIRE = 1.0f;
    public const float MIN_DISPERSION_FIRE = 0.00001f;

    /// <summary>
    /// This wraps by at most one turn. For example, -30 becomes 330 and 370 becomes 10, but 800
    /// becomes 440. The 0.0001 tolerance leaves values just below 0 unchanged.
    /// </summary>
    public static float ResolveAngleDeg(float angle) {
        float max = 360.0f - 0.0001f;
        float min = 0.0f - 0.0001f;

        if(angle < min) angle += 360.0f;
        else if(angle > max) angle -= 360.0f;

        return angle;
    }
    /// <summary>
    /// This is the same single wrap in radians.
    /// </summary>
    public static float ResolveAngleRad(float angle) {
        float min = 0.0f - 0.0001f;
        float max = (360.0f * Mathf.Deg2Rad) - 0.0001f;

        if(angle < min) angle += (360.0f * Mathf.Deg2Rad);
        else if(angle > max) angle -= (360.0f * Mathf.Deg2Rad);

        return angle;
    }

    //Returns a vector rotated by yaw and pitch relative to the orientation defined by forward and up
    public static Vector3 ComputeSpreadVector ( Vector3 forward, Vector3 up, float yawRadians, float pitchRadians )
    {
        // Despite the names, cosYaw and sinYaw come from pitch, and cosPitch and sinPitch from
        // yaw. Yaw turns toward right and pitch toward up, so zero for both returns forward
        // normalized.
        float cosYaw        = Mathf.Cos(pitchRadians);
        float sinYaw        = Mathf.Sin(pitchRadians);
        float cosPitch      = Mathf.Cos(yawRadians);
        float sinPitch      = Mathf.Sin(yawRadians);
        float forwardScale  = cosYaw * cosPitch;
        float rightScale    = cosYaw * sinPitch;
        float upScale       = sinYaw;
        Vector3 right       = Vector3.Cross(up, forward);
        Vector3 result      = forwardScale * forward + rightScale * right + upScale * up;
        return Vector3.Normalize(result);
    }

    /// <summary>
    /// w is asin(to·up), the elevation. a is the signed angle between from and the projection of to
    /// onto the plane normal to up. This assumes unit vectors, and a is 0 when to lies along up.
    /// </summary>
    public static void UpYawPitch(Vector3 from, Vector3 up, Vector3 to, ref float a, ref float w) {
        float dot = Vector3.Dot(to, up);
        Vector3 v = to - dot * up;

        dot = Mathf.Clamp(dot, -1.0f, 1.0f);
        w = Mathf.Asin(dot);

        dot = v.sqrMagnitude;
        if (dot < 0.0001f) a = 0; else {
            v /= Mathf.Sqrt(dot);
            dot = Vector3.Dot(v, from);
            dot = Mathf.Clamp(dot, -1.0f, 1.0f);
            Vector3 cross = Vector3.Cross(v, from);
            // a is negative when cross(v, from)·up is positive.
            a = (Vector3.Dot(cross, up) > 0) ? -Mathf.Acos(dot) : Mathf.Acos(dot);
        }
    }

    //Returns a random direction weighted towards the forward direction determined by dispersion.
    //Direction has magnitude == 1.
    //NOTE: Returned direction is computed wrt the forward direction (0, 0, 1)
    public static Vector3 ComputeForwardSpreadVector( float dispersion )
    {
        Vector3 forward;
        // Below MIN_DISPERSION_FIRE the result is exactly (0,0,1).
        if(dispersion < MathUtils.MIN_DISPERSION_FIRE) {
            forward.y = forward.x = 0;
            forward.z = 1f;
        } else {
            //We're biasing towards the forward direction. Compute a random xy and set z to unity
            Vector2 v   = UnityEngine.Random.insideUnitCircle;
            // A larger dispersion gives a smaller z and a wider cone. For example, 0.1 gives z=10
            // and at most about 5.7°, while 1 gives at most 45°.
            float   z   = 1.0f / dispersion;
            float   a   = 1.0f / (float)System.Math.Sqrt((v.x * v.x) + (v.y * v.y) + (z * z));
            forward.z   = z * a;
            forward.x   = v.x * a;
            forward.y   = v.y * a;
        }          
        return forward;
    }

    //Returns a random direction within a cone of up to spreadDeg degrees around spreadDir
    public static Vector3 ComputeSpreadVector( Vector3 spreadDir, float spreadDeg )
    {
        //Random angle for rotating
        float ang1 = UnityEngine.Random.Range(0, (360.0f * Mathf.Deg2Rad));
        //Ángulo en el que gira
        float ang2 = UnityEngine.Random.Range(0.0f, spreadDeg * Mathf.Deg2Rad);
        //Seno depende del angulo
        float sinTheta = Mathf.Sin(ang2);
        //Итоговый вектор будет с учетом вращения и разброса
        Vector3 v = new Vector3(Mathf.Sin(ang1) * sinTheta, Mathf.Cos(ang1) * sinTheta, Mathf.Cos(ang2));
        return Quaternion.LookRotation(spreadDir) * v;
    }  


    public static bool IsBetween(float x, float min, float max) {
        return x >= min && x <= max;
    }
    /// <summary>
    /// This is x XOR y, since ~(~x ^ y) == x ^ y. For example, 1100 and 1010 give 0110, and
    /// applying it twice with the same y returns x.
    /// </summary>
    public static uint BitNot(uint x, uint y) {
        return ~(~x ^ y);
    }
    /// <summary>
    /// This XORs the raw bits of the float with y. The result may be NaN or infinity, and applying
    /// it twice with the same y restores the original bits.
    /// </summary>
    public static float BitNot(float f, uint y) {
        var bytes = System.BitConverter.GetBytes(f);
        uint x = System.BitConverter.ToUInt32(bytes, 0);
        uint z = MathUtils.BitNot(x, y);
        bytes = System.BitConverter.GetBytes(z);
        return System.BitConverter.ToSingle(bytes, 0);
    }
}
