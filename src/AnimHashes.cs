/*
 * Precomputes Unity Animator hash ids for state and parameter names, so callers can pass ints
 * instead of strings to Animator calls. All values are filled once by the static constructor
 * before any member is first read. The enum-based tables are built by casting each index to its
 * enum and hashing the member's name, so index i of a table lines up with enum value i. The
 * motorbike tables instead hash fixed names under a dotted prefix.
 */
using UnityEngine;

public class AnimHashes
{
    public static readonly int[] CombatStates;
    /// <summary>
    /// Indexed [move state, move type]; each entry hashes the two enum names joined with no
    /// separator, so names "A" and "B" give the hash of "AB".
    /// </summary>
    public static readonly int[,] MoveStates;
    public static readonly int[] FightStates;
    public static readonly int[] FallStates;
    /// <summary>
    /// Same indexing as CombatStates, but each name is prefixed with "Multi".
    /// </summary>
    public static readonly int[] Multipliers;
    public static readonly int i_Action;
    public static readonly int X;
    public static readonly int Y;
    public static readonly int Z;
    public static readonly int f_Forward;
    public static readonly int b_Crouch;
    public static readonly int b_OnGround;
    public static readonly int f_JumpLeg;
    public static readonly int f_hands_anim;
    public static readonly int b_KickHand;
    public static readonly int t_FallGround;
    public static readonly int t_GetUp;
    public static readonly int b_Jump;
    public static readonly int b_MachineGunMode;
    public static readonly int f_ChooseGun;
    public static readonly int t_Reload;
    public static readonly int t_ChangeGun;
    public static readonly int i_CurrentGun;
    public static readonly int t_ReceivePunch;
    public static readonly int f_Walking;
    public static readonly int t_JumpOut;
    public static readonly int f_Fear;
    public static readonly int f_Idle;
    public static readonly int i_FallBack;
    public static readonly int b_Strafing;
    public static readonly int f_Talking;
    public static readonly int b_CoverR;
    public static readonly int b_CoverL;
    public static readonly int b_Fire;
    public static readonly int f_WeaponChoose;
    public static readonly int b_Reload;
    public static readonly int b_Center;
    /// <summary>
    /// Indexed [side, seat, phase]: side 0 is L and 1 is R, seat 0 is Driver and 1 is Pass, phase 0
    /// is SitDown and 1 is StandUp. For example, [1,1,0] holds the hash of the prefix plus
    /// "SitDown_Pass_R".
    /// </summary>
    public static readonly int[,,] Moto_Sitting;
    /// <summary>
    /// Index 0 is the driver and index 1 is the passenger, matching the seat index of Moto_Sitting.
    /// </summary>
    public static readonly int[] Moto_Sit;
    public static readonly int Moto_Fall;
    public static readonly int Moto_Drop;
    /// <summary>
    /// The field initializer runs before the static constructor body, so this array already has
    /// length 2 when its loop below fills it.
    /// </summary>
    public static readonly int[] FearStates = new int[2];
    /// <summary>
    /// If anything in here throws, type initialization fails and every later access to AnimHashes
    /// throws TypeInitializationException.
    /// </summary>
    static AnimHashes()
    {
        MoveStates = new int[CountEnums.CountCharacterMoveStates, CountEnums.CountCharacterMoveTypes];
        for (int j = 0; j < CountEnums.CountCharacterMoveStates; j++)
        {
            for (int i = 0; i < CountEnums.CountCharacterMoveTypes; i++)
            {
                MoveStates[j, i] = Animator.StringToHash(((CharacterMoveState)j).ToString()
                    + ((CharacterMoveType)i).ToString());
            }
        }
        FightStates = new int[CountEnums.CountCharacterFightStates];
        for (int i = 0; i < FightStates.Length; i++)
        {
            FightStates[i] = Animator.StringToHash(((CharacterFightState)i).ToString());
        }
        FallStates = new int[CountEnums.CountCharacterFallStates];
        for (int i = 0; i < FallStates.Length; i++)
        {
            FallStates[i] = Animator.StringToHash(((CharacterFallState)i).ToString());
        }
        // CombatStates and Multipliers are sized by this count rather than by CountEnums, and both
        // use it. An index that has no named CharacterWeaponCombat member hashes its digits
        // instead of a name.
        int countWeaponAction = StaticDataCharacterCombat.CountCharacterWeaponActions;
        CombatStates = new int[countWeaponAction];
        for (int i = 0; i < CombatStates.Length; i++)
        {
            CombatStates[i] = Animator.StringToHash(((CharacterWeaponCombat)i).ToString());
        }
        i_Action = Animator.StringToHash("Action");
        X = Animator.StringToHash("X");
        Y = Animator.StringToHash("Y");
        Z = Animator.StringToHash("Z");
        Multipliers = new int[countWeaponAction];
        for (int i = 0; i < Multipliers.Length; i++)
        {
            Multipliers[i] = Animator.StringToHash("Multi" + ((CharacterWeaponCombat)i).ToString());
        }

        // These hashes cover the whole dotted name, so they differ from hashes of the bare state
        // names.
        string path = "Down.Vehicle.Moto.";
        Moto_Sitting = new int[2, 2, 2];
        Moto_Sitting[0, 0, 0] = Animator.StringToHash(path + "SitDown_Driver_L");
        Moto_Sitting[1, 0, 0] = Animator.StringToHash(path + "SitDown_Driver_R");
        Moto_Sitting[0, 1, 0] = Animator.StringToHash(path + "SitDown_Pass_L");
        Moto_Sitting[1, 1, 0] = Animator.StringToHash(path + "SitDown_Pass_R");
        Moto_Sitting[0, 0, 1] = Animator.StringToHash(path + "StandUp_Driver_L");
        Moto_Sitting[1, 0, 1] = Animator.StringToHash(path + "StandUp_Driver_R");
        Moto_Sitting[0, 1, 1] = Animator.StringToHash(path + "StandUp_Pass_L");
        Moto_Sitting[1, 1, 1] = Animator.StringToHash(path + "StandUp_Pass_R");
        Moto_Sit = new int[2];
        Moto_Sit[0] = Animator.StringToHash(path + "Sit_Driver");
        Moto_Sit[1] = Animator.StringToHash(path + "Sit_Pass");
        Moto_Drop = Animator.StringToHash(path + "Drop");
        Moto_Fall = Animator.StringToHash(path + "Fall");

        f_Forward = Animator.StringToHash("Forward");
        b_Crouch = Animator.StringToHash("Crouch");
        b_OnGround = Animator.StringToHash("OnGround");
        f_JumpLeg = Animator.StringToHash("JumpLeg");

        b_KickHand = Animator.StringToHash("KickHand");
        t_FallGround = Animator.StringToHash("FallGround");
        t_GetUp = Animator.StringToHash("GetUp");

        b_Jump = Animator.StringToHash("Jump");

        b_MachineGunMode = Animator.StringToHash("MachineGunMode");
        // The hashed string is "ChooseGunNumber", not the field's name.
        f_ChooseGun = Animator.StringToHash("ChooseGunNumber");
        i_FallBack = Animator.StringToHash("FallBack");
        t_Reload = Animator.StringToHash("Reload_gun");
        t_ChangeGun = Animator.StringToHash("ChangeGun");
        i_CurrentGun = Animator.StringToHash("CurrentGun");

        t_ReceivePunch = Animator.StringToHash("ReceivePunch");
        f_Walking = Animator.StringToHash("Walking");
        b_Strafing = Animator.StringToHash("Strafing");
        f_Talking = Animator.StringToHash("Talking");
        b_CoverR = Animator.StringToHash("CoverR");
        b_CoverL = Animator.StringToHash("CoverL");
        b_Center = Animator.StringToHash("Center");
        // Hashing is case-sensitive, so "reload" here and "Reload_gun" in t_Reload are separate
        // ids. The same holds for "fire".
        b_Reload = Animator.StringToHash("reload");
        b_Fire = Animator.StringToHash("fire");
        // This field hashes the parameter "WeaponID".
        f_WeaponChoose = Animator.StringToHash("WeaponID");
        // With length 2, this produces the hashes of "Fear1" and "Fear2" at indexes 0 and 1.
        for (int i = 0; i < FearStates.Length; i++)
        {
            FearStates[i] = Animator.StringToHash("Fear" + (i + 1));
        }
    }
}
