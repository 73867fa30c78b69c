/*
 * Combat states for a character: none, melee, range or switching.
 */
using System;

public enum CharacterCombatState
{
    None,
    Melee,
    Range,
    Switch,
}
