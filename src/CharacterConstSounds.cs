using System;

/// <summary>
/// Constants of the characters' voice sounds.
/// </summary>
public class CharacterConstSounds
{
    /// <summary>
    /// How many sounds NPC_HumanSoundList names; above every sound priority, so it stands for
    /// "nothing playing".
    /// </summary>
    public static readonly int countNames = Enum.GetValues(typeof(NPC_HumanSoundList)).Length;
}
