/*
 * Describes one dialog audio clip with a playback time and a flag named for not pausing.
 */
using UnityEngine;

public struct RecordDialogAudio
{
    public AudioClip audio;
    public float time;
    public bool isNotPausing;

    /// <summary>
    /// Without an explicit time, the time is set to the clip's length in seconds.
    /// </summary>
    public RecordDialogAudio(AudioClip au, bool pau = false)
    {
        audio = au;
        time = au.length;
        isNotPausing = pau;
    }
    public RecordDialogAudio(AudioClip au, float ti, bool pau = false)
    {
        audio = au;
        time = ti;
        isNotPausing = pau;
    }
    public RecordDialogAudio(string au, bool pau = false)
    {
        // String overloads load the clip from Resources by path before reading or storing the
        // time.
        audio = Resources.Load(au) as AudioClip;
        time = audio.length;
        isNotPausing = pau;
    }
    public RecordDialogAudio(string au, float ti, bool pau = false)
    {
        audio = Resources.Load(au) as AudioClip;
        time = ti;
        isNotPausing = pau;
    }
}
