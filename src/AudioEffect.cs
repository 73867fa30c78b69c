/*
 * Plays sound through the AudioSource on the same GameObject, adding one if none is found, and
 * registers it with AudioController under audioId, which OnDestroy passes back by ref.
 * Initialization runs once from Awake unless Init ran earlier. Play, Stop and IsPlaying forward to
 * the odd-named methods.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioEffect : MonoBehaviour, ISpecialEffect {

    public bool UnscaleTime = false;

    private AudioSource audioSource;
    private int audioId;

    private bool initialized;
    private TypeSpecialEffect type;

    public AudioClip[] Clips;

    public TypeSpecialEffect Type {
        get {
            return this.type;
        }
    }

    private void OnDestroy() {
        AudioController.AAAAAAAAAAAAAAAAmi(ref this.audioId);
    }

    private void Awake() {
        // Skips a second registration when Init was already called, for example on an object that
        // was inactive when it was spawned.
        if (!this.initialized) {
            this.AAAAAAAAAAAAAAAAAbf();
        }
    }

    public bool AAAAAAAAAAAAAAAAAAAAAla() {

        return !audioSource.isPlaying;

    }

    public void AAAAAAAAAAAAAAAAnl() {
        audioSource.Stop();
    }

    public void AAAAAAAAAAAAAAAAAbf() {

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioId = AudioController.Register(audioSource, UnscaleTime);

        initialized = true;
    }

    public void AAAAAAAAAAAAAAAfu() {
        audioSource.Stop();

        // With an empty Clips array, the clip already on the AudioSource is replayed. With three
        // clips, Random.Range excludes its upper bound and picks index 0, 1 or 2.
        if (Clips.Length > 0) {
            audioSource.clip = Clips[Random.Range(0, Clips.Length)];
        }

        audioSource.Play();
    }


    public void AAAAAAAAAAAAAAAAwk() {
        AAAAAAAAAAAAAAAfu();
    }

    public void Init() {
        this.AAAAAAAAAAAAAAAAAbf();
    }

    public void Play() {
        this.AAAAAAAAAAAAAAAfu();
    }

    public void Stop() {
        this.AAAAAAAAAAAAAAAAnl();
    }

    public bool IsPlaying() {
        return !this.AAAAAAAAAAAAAAAAAAAAAla();
    }

    public void Pause() {
        audioSource.Pause();
    }

    public void Resume() {
        audioSource.UnPause();
    }
}
