using UnityEngine;

/// <summary>
/// The game's one hand on the engine's clock: the time of a frame as the scripts read it, the
/// time scale the game sets (AddScale, ResetTimeWalkLife) and the pause, which stops scaled time
/// until it is lifted and the last scale comes back.
/// </summary>
public static class TimeManager
{
    private static float scale = 1f;

    public static float TimeDeltaTime { get { return Time.deltaTime; } }

    public static float TimeFixedDeltaTime { get { return Time.fixedDeltaTime; } }

    public static float UnscaledDeltaTime { get { return Time.unscaledDeltaTime; } }

    public static float TimeScaleTime { get { return Time.timeScale; } }

    public static float MagnGravity { get { return Physics.gravity.magnitude; } }

    /// <summary>
    /// Frames a second, from the last frame's real time; 0 before the first frame.
    /// </summary>
    public static int FPS
    {
        get { return Time.unscaledDeltaTime > 0f ? Mathf.RoundToInt(1f / Time.unscaledDeltaTime) : 0; }
    }

    public static void SetPause(bool pause)
    {
        Time.timeScale = pause ? 0f : scale;
    }

    /// <summary>
    /// Sets the game's time scale and applies it at once.
    /// </summary>
    public static void AddScale(float value)
    {
        scale = value;
        Time.timeScale = scale;
    }

    /// <summary>
    /// Brings the time scale back to the given value after the hero's death and respawn.
    /// </summary>
    public static void ResetTimeWalkLife(float value)
    {
        AddScale(value);
    }
}
