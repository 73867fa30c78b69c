/*
 * Treats a source as playing if isPlaying is true or AudioController.AAAAAAAAAAAAAAAAAAmu returns
 * true for its ignoreListenerPause.
 */
using UnityEngine;

public static class AudioUtillity
{
    public static bool AAAAAAAAAAAAAAAAAAmp(this AudioSource source)
    {
        return source.isPlaying || AudioController.AAAAAAAAAAAAAAAAAAmu(source.ignoreListenerPause);
    }
}
