using UnityEngine;

/// <summary>
/// Voice clips of human NPCs by gender, voice and sound, loaded from Resources once each.
/// </summary>
public static class NPC_HumanSoundsData
{
    static AudioClip[,,] clips = new AudioClip[3, 4, 8];

    /// <summary>
    /// The clip at Resources NPC_HumanSounds/gender/voice/sound, e.g. NPC_HumanSounds/Male/Voice1/death.
    /// </summary>
    public static AudioClip GetSoundClip(int gender, int voice, int sound)
    {
        if (clips[gender, voice, sound] == null)
        {
            clips[gender, voice, sound] = Resources.Load<AudioClip>("NPC_HumanSounds/" + (NPC_AI_MGender)gender + "/" + (NPC_AI_MVoiceSelector)voice + "/" + (NPC_HumanSoundList)sound);
        }
        return clips[gender, voice, sound];
    }
}
