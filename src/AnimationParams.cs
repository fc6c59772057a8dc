/*
 * Collects the names of Animator parameters and states used across the game and turns most of them
 * into integer ids with Animator.StringToHash. Callers can then pass an int to Animator methods
 * instead of a string on every call. Each public static readonly int is computed once, when the
 * class is first used, either from a private string constant further down or from a literal
 * written inline. Public string constants are kept for APIs that take names. The strings, not the
 * field names, decide which controller parameter is hit, and they must match it exactly, including
 * case.
 */
using UnityEngine;

public static class AnimationParams
{
    /// <summary>
    /// Using const strings declared later in the class is fine here: consts are compile-time
    /// values, so their position in the file does not matter to these initializers.
    /// </summary>
    public readonly static int MOVE_SPEED_MULTIPLIER_HASH = Animator.StringToHash(MOVE_SPEED_MULTIPLIER);
    public readonly static int IS_ROLLING_TRIGGER_HASH = Animator.StringToHash(IS_ROLLING_TRIGGER);
    public readonly static int IS_EQUIP_WEAPON_HASH = Animator.StringToHash(IS_EQUIP_WEAPON);
    public readonly static int IS_UNEQUIP_WEAPON_HASH = Animator.StringToHash(IS_UNEQUIP_WEAPON);
    public readonly static int IS_RELOADING_WEAPON_HASH = Animator.StringToHash(IS_RELOADING_WEAPON);
    public readonly static int IS_AIM_TRIGGER_HASH = Animator.StringToHash(IS_AIM_TRIGGER);
    public readonly static int IS_ACTION_HASH = Animator.StringToHash(IS_ACTION);
    public readonly static int IS_SLASH_ACTION_HASH = Animator.StringToHash(IS_SLASH_ACTION);
    public readonly static int IS_SLASH_HASH = Animator.StringToHash(IS_SLASH);
    public readonly static int ROLL_X_DIRECTION_HASH = Animator.StringToHash(ROLL_X_DIRECTION);
    public readonly static int ROLL_Y_DIRECTION_HASH = Animator.StringToHash(ROLL_Y_DIRECTION);
    public readonly static int ROLL_HASH = Animator.StringToHash(ROLL);
    public readonly static int MOVE_X_DIRECTION_HASH = Animator.StringToHash(MOVE_X_DIRECTION);
    public readonly static int MOVE_Y_DIRECTION_HASH = Animator.StringToHash(MOVE_Y_DIRECTION);
    /// <summary>
    /// IS_AIM_HASH hashes "IsAiming", IS_AIMING below hashes "IS_AIMING" and IS_AIM_TRIGGER_HASH
    /// hashes "IS_AIMING_TRIGGER". These are three separate parameter names, so use the one the
    /// target controller defines.
    /// </summary>
    public readonly static int IS_AIM_HASH = Animator.StringToHash(IS_AIM);
    public readonly static int IDLE_TURN_HASH = Animator.StringToHash(IDLE_TURN);
    /// <summary>
    /// The four idle turn hashes are separate names for each side and angle, and this class does
    /// not map an angle to one of them.
    /// </summary>
    public readonly static int IDLE_TURN_L_90_HASH = Animator.StringToHash(IDLE_TURN_L_90);
    public readonly static int IDLE_TURN_L_180_HASH = Animator.StringToHash(IDLE_TURN_L_180);
    public readonly static int IDLE_TURN_R_90_HASH = Animator.StringToHash(IDLE_TURN_R_90);
    public readonly static int IDLE_TURN_R_180_HASH = Animator.StringToHash(IDLE_TURN_R_180);

    public readonly static int ATTACK_HASH = Animator.StringToHash(ATTACK);
    public readonly static int ATTACK_SECONDARY_HASH = Animator.StringToHash(ATTACK_SECONDARY);
    /// <summary>
    /// SHOOT_MULTIPLIER_HASH targets the parameter "SHOOT_SPEED", and IS_SHOOT_HASH targets
    /// "SHOOT". Renaming the private constants is harmless, but changing their values retargets the
    /// hash.
    /// </summary>
    public readonly static int SHOOT_MULTIPLIER_HASH = Animator.StringToHash(SHOOT_MULTIPLIER);
    public readonly static int IS_SHOOT_HASH = Animator.StringToHash(IS_SHOOT);
    public readonly static int IS_ATTACK_OVER_HASH = Animator.StringToHash(IS_ATTACK_OVER);
    public readonly static int CHARGE_HASH = Animator.StringToHash(CHARGE);
    public readonly static int IS_CHARGE_PREPARE_HASH = Animator.StringToHash(IS_CHARGE_PREPARE);
    public readonly static int IS_CHARGE_RUN_HASH = Animator.StringToHash(IS_CHARGE_RUN);
    public readonly static int IS_CHARGE_OVER_HASH = Animator.StringToHash(IS_CHARGE_OVER);
    public readonly static int IS_CHARGE_END_HASH = Animator.StringToHash(IS_CHARGE_END);
    public readonly static int MELEE_OVER_HASH = Animator.StringToHash(MELEE_OVER);
    public readonly static int MELEE_DAMAGE_HASH = Animator.StringToHash(MELEE_DAMAGE);
    public readonly static int MELEE_DAMAGE_STOP_HASH = Animator.StringToHash(MELEE_DAMAGE_STOP);
    public readonly static int THROW_TYPE_HASH = Animator.StringToHash(THROW_TYPE);
    public readonly static int DOOR_OPEN_HASH = Animator.StringToHash(DOOR_OPEN);
    public readonly static int DOOR_CLOSE_HASH = Animator.StringToHash(DOOR_CLOSE);

    public readonly static int MOVEMENT_TYPE_HASH = Animator.StringToHash(MOVEMENT_TYPE);
    public readonly static int IS_KNOCKBACK_HASH = Animator.StringToHash(IS_KNOCKBACK);
    public readonly static int KNOCKBACK_HASH = Animator.StringToHash(KNOCKBACK);
    public readonly static int PRIMARY_ATTACK_HASH = Animator.StringToHash(PRIMARY_ATTACK);
    public readonly static int SECONDARY_ATTACK_HASH = Animator.StringToHash(SECONDARY_ATTACK);
    public readonly static int SKILL_ATTACK_HASH = Animator.StringToHash(SKILL_ATTACK);
    public readonly static int IDLE_TYPE_HASH = Animator.StringToHash(IDLE_TYPE);
    public readonly static int IDLING_HASH = Animator.StringToHash(IDLING);
    public readonly static int IDLE_OVER_HASH = Animator.StringToHash(IDLE_OVER);
    public readonly static int LEFT_ATTACK_HASH = Animator.StringToHash(LEFT_ATTACK);
    public readonly static int ROTATE_MELEE_HASH = Animator.StringToHash(ROTATE_MELEE);
    /// <summary>
    /// From here on several fields drop the _HASH suffix and hash an inline literal, yet they are
    /// still int ids, not names, and passing one where a string is expected will not compile.
    /// </summary>
    public readonly static int ROTATE_HASH = Animator.StringToHash("ROTATE");
    public readonly static int TURN_TYPE = Animator.StringToHash("TURN_TYPE");
    public readonly static int IS_KNOCKBACK_TRIGGER = Animator.StringToHash("IS_KNOCKBACK_TRIGGER");
    public readonly static int HAS_STABILITY = Animator.StringToHash("HAS_STABILITY");

    /// <summary>
    /// IS_ROLL_TRIGGER ("IS_ROLL_TRIGGER") and IS_ROLLING_TRIGGER_HASH ("IS_ROLLING_TRIGGER") are
    /// different parameters, as are IS_KNOCKBACK_TRIGGER and IS_KNOCKBACK_HASH, and each call
    /// affects only the one whose name it hashes.
    /// </summary>
    public readonly static int IS_ROLL_TRIGGER = Animator.StringToHash("IS_ROLL_TRIGGER");
    public readonly static int IS_AIMING = Animator.StringToHash("IS_AIMING");
    public readonly static int IS_LOOK_AT = Animator.StringToHash("IS_LOOK_AT");
    public readonly static int IS_MOVE = Animator.StringToHash("IS_MOVE");
    public readonly static int MOVE_X = Animator.StringToHash("MOVE_X");
    public readonly static int MOVE_Y = Animator.StringToHash("MOVE_Y");
    public readonly static int AIM_OFFSET_X = Animator.StringToHash("AIM_OFFSET_X");
    public readonly static int AIM_OFFSET_Y = Animator.StringToHash("AIM_OFFSET_Y");

    public readonly static int TURN_X = Animator.StringToHash("TURN_X");
    public readonly static int TURN_Y = Animator.StringToHash("TURN_Y");
    public readonly static int IS_TURN = Animator.StringToHash("IS_TURN");
    public readonly static int IS_DEAD = Animator.StringToHash("IS_DEAD");

    public readonly static int IS_RELOAD_START = Animator.StringToHash("IS_RELOAD_START");
    public readonly static int IS_RELOAD_END = Animator.StringToHash("IS_RELOAD_END");
    public readonly static int IS_REVIVE = Animator.StringToHash("IS_REVIVE");

    public readonly static int CANCEL_ATTACK_HASH = Animator.StringToHash(CANCEL_ATTACK);
    public readonly static int POWER_ROLL_HASH = Animator.StringToHash(POWER_ROLL);

    /// <summary>
    /// Equip has three distinct names: this trigger, IS_EQUIP_WEAPON_HASH ("IS_EQUIP_WEAPON") and
    /// the string EQUIP_WEAPON ("EquipWeapon"), which EquipWeaponBehaviour resets by name.
    /// Resetting one leaves the others as they are.
    /// </summary>
    public readonly static int IS_EQUIP_WEAPON_TRIGGER = Animator.StringToHash("IS_EQUIP_WEAPON_TRIGGER");
    public readonly static int IS_UNEQUIP_WEAPON_TRIGGER = Animator.StringToHash("IS_UNEQUIP_WEAPON_TRIGGER");
    public readonly static int IS_WEAPON_SWITCH_TRIGGER = Animator.StringToHash("IS_WEAPON_SWITCH_TRIGGER");
    public readonly static int EQUIP_WEAPON_TYPE = Animator.StringToHash("EQUIP_WEAPON_TYPE");
    public readonly static int UNEQUIP_WEAPON_TYPE = Animator.StringToHash("UNEQUIP_WEAPON_TYPE");

    /// <summary>
    /// MOVE_SPEED hashes "MOVE_SPEED", a different parameter from MOVE_SPEED_MULTIPLIER_HASH, which
    /// hashes "MoveSpeedMultiplier".
    /// </summary>
    public readonly static int MOVE_SPEED = Animator.StringToHash("MOVE_SPEED");
    public readonly static int ROLL_SPEED = Animator.StringToHash("ROLL_SPEED");

    public readonly static int RELOAD_END_DURATION = Animator.StringToHash("RELOAD_END_DURATION");
    public readonly static int RELOAD_START_DURATION = Animator.StringToHash("RELOAD_START_DURATION");

    public readonly static int IS_DASH_TRIGGER = Animator.StringToHash("IS_DASH_TRIGGER");

    /// <summary>
    /// PlayerDeathBehaviour reads GENDER back as a float and rounds it to pick a Gender value, so
    /// the parameter has to hold whole numbers matching that enum.
    /// </summary>
    public readonly static int GENDER = Animator.StringToHash("GENDER");

    /// <summary>
    /// The public strings below stay as names rather than hashes, for Animator calls that take a
    /// string. CREATURE_MOVEMENT_BLEND and CREATURE_MELEE_ATTACK have no hash in this class at all.
    /// </summary>
    public const string EMPTY = "Empty";

    public const string EQUIPPED_WEAPON_TYPE = "EquippedWeaponType";
    public const string EQUIP_WEAPON = "EquipWeapon";
    public const string UNEQUIP_WEAPON = "UnequipWeapon";
    public const string TRIGGER_ACTION = "TriggerAction";
    public const string RELOAD = "Reload";

    public const string CREATURE_MOVEMENT_BLEND = "MovementBlend";

    public const string CREATURE_MELEE_ATTACK = "Melee";

    /// <summary>
    /// Private names exist only to seed the hashes above and are not reachable outside this class,
    /// so a caller needing a name as a string must use one of the public constants.
    /// </summary>
    private const string MOVE_SPEED_MULTIPLIER = "MoveSpeedMultiplier";

    private const string ATTACK = "Attack";
    private const string ATTACK_SECONDARY = "AttackSecondary";
    private const string SHOOT_MULTIPLIER = "SHOOT_SPEED";

    private const string ROLL_X_DIRECTION = "RollXDirection";
    private const string ROLL_Y_DIRECTION = "RollYDirection";

    private const string MOVE_X_DIRECTION = "MoveXDirection";
    private const string MOVE_Y_DIRECTION = "MoveYDirection";

    private const string IS_EQUIP_WEAPON = "IS_EQUIP_WEAPON";
    private const string IS_UNEQUIP_WEAPON = "IS_UNEQUIP_WEAPON";
    private const string IS_RELOADING_WEAPON = "IS_RELOADING_WEAPON";
    private const string IS_AIM_TRIGGER = "IS_AIMING_TRIGGER";
    private const string IS_ACTION = "IS_ACTION";
    private const string IS_SLASH_ACTION = "IS_SLASH_ACTION";
    private const string IS_SLASH = "IS_SLASH";
    private const string IS_SHOOT = "SHOOT";
    private const string IS_ATTACK_OVER = "ATTACK_OVER";
    private const string CHARGE = "Charge";
    private const string IS_CHARGE_PREPARE = "CHARGE_PREPARE";
    private const string IS_CHARGE_RUN = "CHARGE_RUN";
    private const string IS_CHARGE_OVER = "CHARGE_OVER";
    private const string IS_CHARGE_END = "CHARGE_END";
    private const string MELEE_OVER = "MELEE_OVER";
    private const string MELEE_DAMAGE = "MELEE_DAMAGE";
    private const string MELEE_DAMAGE_STOP = "MELEE_DAMAGE_STOP";
    private const string IS_ROLLING_TRIGGER = "IS_ROLLING_TRIGGER";

    private const string THROW_TYPE = "ThrowType";
    private const string DOOR_OPEN = "Open";
    private const string DOOR_CLOSE = "Close";

    private const string ROLL = "Roll";
    private const string IS_AIM = "IsAiming";

    private const string MOVEMENT_TYPE = "MovementType";
    private const string IS_KNOCKBACK = "IS_KNOCKBACK";
    private const string KNOCKBACK = "KNOCKBACK";
    private const string PRIMARY_ATTACK = "PRIMARY_ATTACK";
    private const string SECONDARY_ATTACK = "SECONDARY_ATTACK";
    private const string SKILL_ATTACK = "SKILL_ATTACK";

    private const string IDLE_TURN = "IdleTurn";
    private const string IDLE_TYPE = "IdleType";
    private const string IDLING = "Idling";
    /// <summary>
    /// Case matters in these names: "IDLE_OVER" sits beside camel-case names like "IdleType", and a
    /// differently cased string hashes to a different id.
    /// </summary>
    private const string IDLE_OVER = "IDLE_OVER";

    private const string IDLE_TURN_L_90 = "IdleTurnL90";
    private const string IDLE_TURN_L_180 = "IdleTurnL180";
    private const string IDLE_TURN_R_90 = "IdleTurnR90";
    private const string IDLE_TURN_R_180 = "IdleTurnR180";

    private const string LEFT_ATTACK = "LEFT_ATTACK";
    private const string ROTATE_MELEE = "ROTATE_MELEE";

    private const string CANCEL_ATTACK = "CANCEL_ATTACK";

    private const string POWER_ROLL = "POWER_ROLL";
}
