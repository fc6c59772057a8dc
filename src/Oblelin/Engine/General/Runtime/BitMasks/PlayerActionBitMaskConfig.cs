/*
 * Config asset whose flag names are fixed in code rather than read from the asset: Init replaces
 * Names before the base class builds its tables. Each static property returns one action's flag by
 * going through the singleton, so the first access loads and initializes the asset.
 */
using UnityEngine;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    [CreateAssetMenu(fileName = "PlayerActionBitMaskConfig", menuName = "BitMasks/PlayerActionBitMaskConfig", order = 0)]
    public class PlayerActionBitMaskConfig : BitMaskConfig
    {
        public static readonly string IDLE_NAME                 = "IDLE";
        public static readonly string DEAD_NAME                 = "DEAD";
        public static readonly string MOVE_NAME                 = "MOVE";
        public static readonly string ROLL_NAME                 = "ROLL";
        public static readonly string PRIMARY_ATTACK_NAME       = "PRIMARY_ATTACK";
        public static readonly string SECONDARY_ATTACK_NAME     = "SECONDARY_ATTACK";
        public static readonly string ACTIVE_SKILL_NAME         = "ACTIVE_SKILL";
        public static readonly string WEAPON_SWITCH_NAME        = "WEAPON_SWITCH";
        public static readonly string WEAPON_RELOAD_NAME        = "WEAPON_RELOAD";
        public static readonly string INTERACT_NAME             = "INTERACT";

        /// <summary>
        /// Values follow the array order in Init: IDLE 1, DEAD 2, MOVE 4, ROLL 8, PRIMARY_ATTACK
        /// 16, and so on up to INTERACT 512.
        /// </summary>
        public static int IDLE => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(IDLE_NAME);
        public static int DEAD => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(DEAD_NAME);
        public static int MOVE => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(MOVE_NAME);
        public static int ROLL => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(ROLL_NAME);
        public static int PRIMARY_ATTACK => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(PRIMARY_ATTACK_NAME);
        public static int SECONDARY_ATTACK => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(SECONDARY_ATTACK_NAME);
        public static int ACTIVE_SKILL => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(ACTIVE_SKILL_NAME);
        public static int WEAPON_SWITCH => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(WEAPON_SWITCH_NAME);
        public static int WEAPON_RELOAD => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(WEAPON_RELOAD_NAME);
        public static int INTERACT => ScriptableObjectSingleton<PlayerActionBitMaskConfig>.Get().GetValue(INTERACT_NAME);

        public override void Init()
        {
            // Overwrites any names serialized in the asset. Reordering or inserting an entry here
            // shifts the bit of every later action, which changes the meaning of stored mask
            // values.
            Names = new[]
            {
                IDLE_NAME,
                DEAD_NAME,
                MOVE_NAME,
                ROLL_NAME,
                PRIMARY_ATTACK_NAME,
                SECONDARY_ATTACK_NAME,
                ACTIVE_SKILL_NAME,
                WEAPON_SWITCH_NAME,
                WEAPON_RELOAD_NAME,
                INTERACT_NAME
            };

            // Must come after Names is set, because the base class reads the names to build its
            // lookups.
            base.Init();
        }
    }

}
