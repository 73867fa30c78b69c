/*
 * Caches the number of members in each listed enum in static readonly fields, computed once when
 * the class is first initialized.
 */
using System;

public class CountEnums
{
    /// <summary>
    /// Enum.GetValues returns one entry per declared name, so two names sharing one value are
    /// counted twice.
    /// </summary>
    public static readonly int CountEnvironmentStates = Enum.GetValues(typeof(EnvironmentCharacterState)).Length;

    public static readonly int CountCharacterMoveStates = Enum.GetValues(typeof(CharacterMoveState)).Length;
    
    public static readonly int CountCharacterGroundStates = Enum.GetValues(typeof(CharacterGroundState)).Length;
    
    public static readonly int CountCharacterMoveTypes = Enum.GetValues(typeof(CharacterMoveType)).Length;
    
    public static readonly int CountCharacterFallStates = Enum.GetValues(typeof(CharacterFallState)).Length;

    public static readonly int CountCharacterFightStates = Enum.GetValues(typeof(CharacterFightState)).Length;

    public static readonly int CountTypeLinearMove = Enum.GetValues(typeof(TypeLinearMove)).Length;
    
    /// <summary>
    /// The enum and field names are used exactly as spelled.
    /// </summary>
    public static readonly int CountCharacerAirState = Enum.GetValues(typeof(CharacerAirState)).Length;
}
