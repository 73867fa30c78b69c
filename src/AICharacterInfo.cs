/*
 * Adds a public NPC_AI_Main field to the data CharacterInfo carries.
 */
using UnityEngine;

public class AICharacterInfo : CharacterInfo
{
    public NPC_AI_Main Main;
}
