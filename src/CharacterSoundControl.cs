/*
 * Plays an NPC's voice lines through one AudioSource, picking clips from NPC_HumanSoundsData by
 * gender, voice and sound kind. Each request carries a priority group, and it plays only if the
 * character is alive (death lines excepted) and nothing of higher priority is sounding. Fear lines
 * start after a random delay, hurt lines start at random, and both are throttled by cooldown
 * coroutines. soundCounter counts every clip that starts, so delayed plays and end-of-clip resets
 * can tell whether another clip started after they were scheduled. Clear runs on every enable and
 * resets all of this state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class CharacterSoundControl : MonoBehaviour 
{
    private AudioSource npc_audioSource;
    private AudioClip npc_PlayAudioClip;
    private ILife life;

    [SerializeField]
    private NPC_AI_MGender gender;
    [SerializeField]
    private NPC_AI_MVoiceSelector voice;

    /// <summary>
    /// Declaration order is the priority and lower values win: Death (0) can interrupt anything,
    /// while Talking (5) can only replace another Talking line or play over silence.
    /// </summary>
    private enum NPC_HumanSoundPriorityGroups 
    {
        Death,
        Fear,
        Hurt,
        Target,
        Push,
        Talking,
    }
    
    /// <summary>
    /// These are static and shared by all instances, and each is yielded again on every cooldown: 5
    /// s for fear and 3 s for hurt.
    /// </summary>
    private static YieldInstruction limitFear = new WaitForSeconds(5f);
    private static YieldInstruction limitHurt = new WaitForSeconds(3f);

    private NPC_HumanSoundPriorityGroups npc_HumanSoundPriorityGroups;
    /// <summary>
    /// Incremented on each clip start; coroutines compare a saved copy against it to find out
    /// whether a newer clip has started.
    /// </summary>
    private int soundCounter;
    private bool soundNowPlaying; //Воспроизводится ли сейчас звук

    /// <summary>
    /// Priority group of the clip now sounding, or CharacterConstSounds.countNames when idle.
    /// </summary>
    private int currentPrioritySound;
    /// <summary>
    /// Priority of the pending request. CheckSoundPriority reads this shared field, so it must be
    /// set right before that check.
    /// </summary>
    private int newPrioritySound;


    private bool fearScreamTimeLimit; //Контроль временных пауз между стонами страха
    private bool hurtScreamTimeLimit; //Контроль временных пауз между стонами боли


    protected void Awake() 
    {
        npc_audioSource = GetComponent<AudioSource>();
        // Found in children. CheckSoundPriority reads its Lived flag, so a component implementing
        // ILife must exist on this object or below it.
        life = GetComponentInChildren<ILife>();
    }
    
    public void SetTargetGender(NPC_AI_MGender _gender, NPC_AI_MVoiceSelector _voice)
    {
        gender = _gender;
        voice = _voice;
    }

    public void Clear()
    {
        StopAllCoroutines();
            
        //Clear timers
        fearScreamTimeLimit = false;
        hurtScreamTimeLimit = false;
                      
        soundCounter = 0;
        soundNowPlaying = false;                
        currentPrioritySound = CharacterConstSounds.countNames;
    }
    
    /// <summary>
    /// These hooks are virtual so subclasses can extend enabling and disabling; Unity calls only
    /// the private OnEnable and OnDisable, which forward here.
    /// </summary>
    protected virtual void onEnable()
    {               
        AudioController.Register(npc_audioSource, false);
        // Needed because disabling stops the coroutines, which can leave the cooldown and playing
        // flags stuck at true.
        Clear();
    }
    
    protected virtual void onDisable()
    {
        AudioController.StopSound(npc_audioSource);
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        onEnable();
    }

    private void OnDisable()
    {
        onDisable();
    }

    private bool CheckSoundPriority() 
    {
        // if dead - don't interrupt the sound;
        if (newPrioritySound != 0 && !life.Lived){
            return false;
        }
        // a lower priority sound doesn't interrupt the playing one;
        if (soundNowPlaying && newPrioritySound > currentPrioritySound)
        {
            return false;
        }
        return true;
    }
    
    private void PlayFoundClip() 
    {
        // Stopping first makes the clip swap take effect at once, even while the source is still
        // playing.
        npc_audioSource.Stop();
        
        npc_audioSource.clip = npc_PlayAudioClip;                               
            
        npc_audioSource.Play();                            

        currentPrioritySound = newPrioritySound;        

        soundNowPlaying = true;
        soundCounter++;
        
        StartCoroutine(PlayingIndicator());
    }
    
    //Механизм контроля воспроизведения звука и его параллельного воспроизведения (чтобы звуки не перезапусквались)
    //Эта функция служит для контроля количества звуков воспроизведения
    private IEnumerator PlayingIndicator()
    {
        int startedCounter = soundCounter;
        // Waits for the clip's length, or 0.01 s when no clip was found. Example: the counter is
        // saved as 3 and a newer clip raises it to 4, so this run exits and the newer clip's own
        // indicator does the reset later.
        yield return new WaitForSeconds(npc_PlayAudioClip == null ? .01f : npc_PlayAudioClip.length);
        
        if (startedCounter != soundCounter)
        {
            yield break;
        }
        soundNowPlaying = false;
        currentPrioritySound = CharacterConstSounds.countNames;        
    }
	
    public void PlayFearSound()
    {
        if (!gameObject.activeSelf) 
        {
            return;
        }        
        if (fearScreamTimeLimit) 
        {
            return;
        }

        // Fear sounds skip the immediate priority check; GetPlayerDelayed checks it after a random
        // 0–2.5 s wait. The 5 s cooldown starts now, even if the delayed clip is refused later.
        newPrioritySound = (int)NPC_HumanSoundPriorityGroups.Fear; // Какую категорию можно прервать этим звуком	        
        npc_PlayAudioClip = GetSoundClip(NPC_HumanSoundList.fear); 
        
        StartCoroutine(GetPlayerDelayed(
            NPC_HumanSoundPriorityGroups.Fear, 
            npc_PlayAudioClip, 
            soundCounter,
            UnityEngine.Random.Range(0f, 2.5f)));
        
        //Ограничение по времени. Timers
        StartCoroutine(EnableFearSound());        
    }

    public void PlayFearTarget()
    {
        //Если сеанс проигрывания стонов испуга недавно заканчивался, то не проигрывать следующий раз
        if (fearScreamTimeLimit) 
        {
            return;
        }
        if (!gameObject.activeSelf) 
        {
            return;
        }
        // Works like PlayFearSound but uses the target clip and a shorter 0–1 s delay, and it
        // shares the fear cooldown.
        newPrioritySound = (int)NPC_HumanSoundPriorityGroups.Fear; // Какую категорию можно прервать этим звуком        
        npc_PlayAudioClip = GetSoundClip(NPC_HumanSoundList.target); 
        
        StartCoroutine(GetPlayerDelayed(
                NPC_HumanSoundPriorityGroups.Fear, 
                npc_PlayAudioClip, 
                soundCounter,
                UnityEngine.Random.Range(0f, 1f)));
        
        //Ограничение по времени. Timers
        StartCoroutine(EnableFearSound());
    }
    
    public void PlayHurtSound()
    {
        //частоту стонов из-за ранения оставить по-дольше
        if (hurtScreamTimeLimit)
        {
            return;
        }

        // The int overload of Range excludes its maximum, so this yields 0 or 1 and half of the
        // hurt requests are dropped.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            return;
        }
        
        // The 3 s cooldown starts only when the clip actually started.
        if(PlaySoundClip(NPC_HumanSoundPriorityGroups.Hurt, NPC_HumanSoundList.hurt)) 
        {        
            StartCoroutine(EnableHurtSound());
        }
    }
    
    public void PlayPushSound()
    {
        PlaySoundClip(NPC_HumanSoundPriorityGroups.Push, NPC_HumanSoundList.push);
    }
    
    public void PlayDeadSound()
    {
        PlaySoundClip(NPC_HumanSoundPriorityGroups.Death, NPC_HumanSoundList.death);
    }
    
    public void PlaySayHello() 
    {
        PlaySoundClip(NPC_HumanSoundPriorityGroups.Talking, NPC_HumanSoundList.sayhello);
    }

    public void PlaySayQuestion() 
    {
        PlaySoundClip(NPC_HumanSoundPriorityGroups.Talking, NPC_HumanSoundList.sayquestion);
    }
    
    public void PlaySayAgro() 
    {
        PlaySoundClip(NPC_HumanSoundPriorityGroups.Talking, NPC_HumanSoundList.sayagro);
    }
    
    /// <summary>
    /// Every non-fear sound takes this immediate path. It returns false when the object is inactive
    /// or the priority check refuses the request.
    /// </summary>
    private bool PlaySoundClip(NPC_HumanSoundPriorityGroups priority, NPC_HumanSoundList sound)
    {
        if (!gameObject.activeSelf)
        {
            return false;
        }
        
        newPrioritySound = (int)priority;
        if (!CheckSoundPriority())
        {
            return false;
        }

        npc_PlayAudioClip = GetSoundClip(sound);
        
        PlayFoundClip();

        return true;
    }

    private AudioClip GetSoundClip(NPC_HumanSoundList humanSound)
    {
        return NPC_HumanSoundsData.GetSoundClip((int)gender, (int)voice, (int)humanSound);
    }
    
    /// <summary>
    /// checkChanges holds soundCounter from scheduling time; if any clip started during the wait,
    /// this delayed one is dropped.
    /// </summary>
    IEnumerator GetPlayerDelayed(NPC_HumanSoundPriorityGroups priority, AudioClip clip, int checkChanges, float rnd = 0.0f) 
    {
        yield return new WaitForSeconds(rnd);
       
        // These are set again after the wait because other requests may have overwritten the
        // shared fields in the meantime.
        newPrioritySound = (int)priority;
        npc_PlayAudioClip = clip;
        
        if (checkChanges != soundCounter)
        {
            yield break;
        }
            
        //если вдруг сейчас один из звуков начал воспроизводиться - запретить 2-м синхронным звукам воспроизводиться одновременно
        if (CheckSoundPriority())
        {
            PlayFoundClip();
        }
    }
    
    private IEnumerator EnableFearSound() 
    {
        fearScreamTimeLimit = true;
        yield return limitFear;
        fearScreamTimeLimit = false;
    }
    
    private IEnumerator EnableHurtSound() 
    {
        hurtScreamTimeLimit = true;
        yield return limitHurt;
        hurtScreamTimeLimit = false;
    }   
}
