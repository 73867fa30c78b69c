using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game's sound sources: those the scripts register (by an id) and those it gives out
/// from its pool (sounds played at a position, sources lent to a script). It pauses them with the
/// game (sources that run on unscaled time keep playing) and all of them while the application is
/// paused, ends the pooled sounds when their life time has passed, and keeps the sound and music
/// volumes.
/// </summary>
public class AudioController : MonoBehaviour
{
    private static AudioController instance;
    private static readonly List<AudioSourceData> sources = new List<AudioSourceData>();
    private static ObjectsPool<AudioSourceData> pool = new ObjectsPool<AudioSourceData>(CreateSource, 10);
    private static int lastID;
    private static bool gamePause;
    private static bool appPause;
    private static float soundVolume = 1f;
    private static float musicVolume = 1f;

    /// <summary>
    /// Raised when the sound or music volume changes.
    /// </summary>
    public static event Action Change;

    public static bool IsPause { get { return gamePause || appPause; } }

    public static float SoundVolume { get { return soundVolume; } }

    public static float MusicVolume { get { return musicVolume; } }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The pooled sources live under this object and go with it, so the records go too.
    /// </summary>
    private void OnDestroy()
    {
        if (instance != this)
        {
            return;
        }
        instance = null;
        sources.Clear();
        pool.Clear();
    }

    public static void SetVolume(float music, float sound)
    {
        if (musicVolume == music && soundVolume == sound)
        {
            return;
        }
        musicVolume = music;
        soundVolume = sound;
        if (Change != null) Change();
    }

    /// <summary>
    /// The game's pause: sources on unscaled time go on playing.
    /// </summary>
    public static void SetPause(bool pause)
    {
        gamePause = pause;
        ApplyPause();
    }

    /// <summary>
    /// The application's pause (focus lost, an advert shown): every source stops.
    /// </summary>
    public static void Pause(bool pause)
    {
        appPause = pause;
        ApplyPause();
    }

    /// <summary>
    /// True when a source with this ignoreListenerPause is held paused now.
    /// </summary>
    public static bool AAAAAAAAAAAAAAAAAAmu(bool ignoreListenerPause)
    {
        return appPause || (gamePause && !ignoreListenerPause);
    }

    private static void ApplyPause()
    {
        for (int i = sources.Count - 1; i >= 0; i--)
        {
            AudioSource source = sources[i].AS;
            if (source == null)
            {
                continue;
            }
            if (AAAAAAAAAAAAAAAAAAmu(sources[i].UnscaleTime))
            {
                source.Pause();
            }
            else
            {
                source.UnPause();
            }
        }
    }

    /// <summary>
    /// Registers a script's source; returns the id that unregisters it. A source registered
    /// again keeps its id and takes the new time flag.
    /// </summary>
    public static int Register(AudioSource source, bool unscaleTime)
    {
        AudioSourceData data = Find(source);
        if (data == null)
        {
            data = new AudioSourceData { AS = source, GO = source.gameObject, TF = source.transform, ID = ++lastID, UnLimit = true };
            sources.Add(data);
        }
        data.UnscaleTime = unscaleTime;
        source.ignoreListenerPause = unscaleTime;
        if (AAAAAAAAAAAAAAAAAAmu(unscaleTime))
        {
            source.Pause();
        }
        return data.ID;
    }

    /// <summary>
    /// Unregisters the source of this id and clears the id.
    /// </summary>
    public static void AAAAAAAAAAAAAAAAmi(ref int id)
    {
        for (int i = sources.Count - 1; i >= 0; i--)
        {
            if (sources[i].ID == id)
            {
                Release(sources[i]);
                break;
            }
        }
        id = -1;
    }

    /// <summary>
    /// Stops the sound of this id (one played at a position) and takes its source back.
    /// </summary>
    public static void AAAAAAAAAAAAAAAAAAAmi(int id)
    {
        AAAAAAAAAAAAAAAAmi(ref id);
    }

    /// <summary>
    /// Stops the source; with release it also leaves the controller.
    /// </summary>
    public static void StopSound(AudioSource source, bool release = true)
    {
        source.Stop();
        if (release)
        {
            AudioSourceData data = Find(source);
            if (data != null)
            {
                Release(data);
            }
        }
    }

    /// <summary>
    /// Lends a source from the pool to a script until UnuseSourceSFX.
    /// </summary>
    public static void GetAudioSource(out AudioSource source, bool unscaleTime)
    {
        AudioSourceData data = Take(unscaleTime);
        data.UnLimit = true;
        source = data.AS;
    }

    public static void UnuseSourceSFX(AudioSource source)
    {
        StopSound(source);
    }

    /// <summary>
    /// Plays a clip once at a position at the given volume (times the sound volume). A negative
    /// lifeTime lasts the clip's length. Returns the id that stops it early.
    /// </summary>
    public static int PlayAtPosition(AudioClip clip, Vector3 position, int type = 1, float volume = 1f, float lifeTime = -1f)
    {
        AudioSourceData data = Take(false);
        data.UnLimit = false;
        data.LifeTime = lifeTime < 0f ? clip.length : lifeTime;
        data.CurLifeTime = 0f;
        data.TF.position = position;
        data.AS.clip = clip;
        data.AS.loop = false;
        data.AS.volume = volume * soundVolume;
        data.AS.Play();
        return data.ID;
    }

    /// <summary>
    /// Advances the life of the pooled sounds (by scaled or unscaled time, as each was taken) and
    /// takes back those whose time is up. Sources destroyed with their objects are dropped.
    /// </summary>
    public static void UpdateTime(float deltaTime, float unscaledDeltaTime)
    {
        for (int i = sources.Count - 1; i >= 0; i--)
        {
            AudioSourceData data = sources[i];
            if (data.AS == null)
            {
                sources.RemoveAt(i);
                continue;
            }
            if (data.UnLimit || AAAAAAAAAAAAAAAAAAmu(data.UnscaleTime))
            {
                continue;
            }
            data.CurLifeTime += data.UnscaleTime ? unscaledDeltaTime : deltaTime;
            if (data.CurLifeTime >= data.LifeTime)
            {
                Release(data);
            }
        }
    }

    private static AudioSourceData Find(AudioSource source)
    {
        for (int i = sources.Count - 1; i >= 0; i--)
        {
            if (sources[i].AS == source)
            {
                return sources[i];
            }
        }
        return null;
    }

    private static AudioSourceData Take(bool unscaleTime)
    {
        AudioSourceData data;
        if (!pool.TryGet(out data) || data.AS == null)
        {
            CreateSource(out data);
        }
        data.ID = ++lastID;
        data.UnscaleTime = unscaleTime;
        data.AS.ignoreListenerPause = unscaleTime;
        data.GO.SetActive(true);
        sources.Add(data);
        return data;
    }

    private static void Release(AudioSourceData data)
    {
        sources.Remove(data);
        if (data.IsPool && data.AS != null)
        {
            data.AS.Stop();
            data.GO.SetActive(false);
            data.TF.SetParent(instance != null ? instance.transform : null, false);
            data.pool.Return(data);
        }
    }

    private static bool CreateSource(out AudioSourceData data)
    {
        GameObject go = new GameObject("Sound");
        if (instance != null)
        {
            go.transform.SetParent(instance.transform, false);
        }
        data = new AudioSourceData { GO = go, TF = go.transform, AS = go.AddComponent<AudioSource>(), pool = pool, IsPool = true };
        data.AS.playOnAwake = false;
        return true;
    }
}
