/*
 * Declares seventeen Parameters subclasses for PistolWeapon. Fifteen of them store only a
 * Unity-serialized NGeneratedParam for the target PistolWeapon. The SetWeaponState class adds a
 * serialized NGeneratedParam of WeaponState, and the SetModelActive class adds one of
 * System.Boolean, each exposed through a getter named after its field without the m_ prefix. In
 * all seventeen, ShowUsePropertyInstance returns true, so UsePropertyInstance returns the base
 * class value, and every value is reached through getters with no setters. The trailing segment of
 * each type name matches its extra field: a bare underscore means none, while WeaponState and
 * Boolean name the added field's type.
 */
namespace Engine.NGraph.Runtime.Generated
{
        /// <summary>
        /// ResetCapacity holder; no capacity amount is stored, only the target weapon.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ResetCapacity_ : Parameters
        {
                /// <summary>
                /// Saved by Unity under the name m_propertyInstance; a rename or a change to the
                /// PistolWeapon type argument leaves earlier saved values unread.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                /// <summary>
                /// Overrides a member that Parameters declares as virtual, abstract or override;
                /// this class returns the constant true.
                /// </summary>
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // Base true gives true && true, which is true; base false gives
                                // false. Nothing in this class can turn the result on when the
                                // base reports off.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Public accessor for the target wrapper; the property name drops the m_ prefix of
                /// its field.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetWeaponState holder; besides the target, it stores one WeaponState argument, matching
        /// the type segment at the end of the class name.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetWeaponState_GameCombatScriptsWeapons_NewWeaponsWeaponState : Parameters
        {
                /// <summary>
                /// Target weapon for the SetWeaponState holder, declared first as in every other
                /// class here; Unity saves it independently of m_weaponState.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                /// <summary>
                /// Second serialized value, the WeaponState argument; it is wrapped in
                /// NGeneratedParam just like the target, and Unity saves it under m_weaponState.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.WeaponState> m_weaponState;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// Overriding UsePropertyInstance while still calling base.UsePropertyInstance
                /// means Parameters must give that property a body, not only an abstract
                /// declaration.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // The extra argument plays no part here: only
                                // ShowUsePropertyInstance and the base value decide, and reading
                                // this property does not change weaponState.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Target accessor; together with weaponState, it gives read access to both
                /// serialized values of this class.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
                /// <summary>
                /// The lowercase public name mirrors the field m_weaponState; it is getter-only
                /// like PropertyInstance, so the argument wrapper is read, not replaced, through
                /// it.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.WeaponState> weaponState
                {
                        get
                        {
                                return m_weaponState;
                        }
                }
        }
        /// <summary>
        /// SetModelActive holder; its extra field holds a System.Boolean wrapped in
        /// NGeneratedParam.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetModelActive_Boolean : Parameters
        {
                /// <summary>
                /// Target weapon field; Unity stores it separately from m_active.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                /// <summary>
                /// Serialized flag argument, stored as NGeneratedParam&lt;System.Boolean&gt; rather
                /// than a plain bool, so it goes through the same wrapper as the target.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<System.Boolean> m_active;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                /// <summary>
                /// The result depends only on the base value: for example, base false gives false
                /// even when m_active holds true, since m_active is not read here.
                /// </summary>
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Returns the target wrapper; read active for the flag argument.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
                /// <summary>
                /// Getter-only access to m_active; reading it has no side effects and does not
                /// consult UsePropertyInstance.
                /// </summary>
                public NGeneratedParam<System.Boolean> active
                {
                        get
                        {
                                return m_active;
                        }
                }
        }
        /// <summary>
        /// HeatHandleStart holder; its HeatHandleEnd counterpart follows with identical members,
        /// and nothing in either class links or orders the two.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_HeatHandleStart_ : Parameters
        {
                /// <summary>
                /// Serialized target; changing the generic argument from PistolWeapon alters what
                /// Unity expects when it reads previously saved data.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Getter-only target access, matching every sibling in this file.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// HeatHandleEnd holder with only the target field.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_HeatHandleEnd_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // The left side is the constant true, so this evaluates
                                // base.UsePropertyInstance on every read and returns it unchanged.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// ForcedPrimaryAction holder; it stores the target weapon and nothing else.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ForcedPrimaryAction_ : Parameters
        {
                /// <summary>
                /// Private target field, saved through SerializeField.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// ForcedSecondaryAction holder, with the same layout as ForcedPrimaryAction; only the type
        /// name separates them.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ForcedSecondaryAction_ : Parameters
        {
                /// <summary>
                /// Same field as in the primary variant; each instance has its own
                /// m_propertyInstance.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Returns the wrapper itself, typed NGeneratedParam&lt;PistolWeapon&gt;, not an
                /// unwrapped PistolWeapon.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// InitSkill holder; no skill reference is stored, only the PistolWeapon target.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_InitSkill_ : Parameters
        {
                /// <summary>
                /// Target field; nothing else is serialized for InitSkill.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // Pass-through: the && with constant true leaves the base value
                                // untouched.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// GunDownCooldownReset holder; no cooldown length is stored here.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_GunDownCooldownReset_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                /// <summary>
                /// Protected and returns a constant; because the class is not sealed, a derived
                /// type could override it and force UsePropertyInstance to false.
                /// </summary>
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Returns the wrapper directly, with no null check or fallback.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// PrimaryReset holder; its SecondaryReset sibling below has identical members.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_PrimaryReset_ : Parameters
        {
                /// <summary>
                /// Serialized target for PrimaryReset; no flag distinguishes primary from
                /// secondary, the type itself does.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SecondaryReset holder with the single target field.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SecondaryReset_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                // Fixed at true for SecondaryReset as well; only an override in a
                                // derived type could change it.
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Read-only target access; if the field was never assigned, the getter hands back
                /// its default value instead of creating one.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetPrimaryMoveFactor holder; despite the Set in the name, it has no factor field, so no
        /// value is supplied through this class.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetPrimaryMoveFactor_ : Parameters
        {
                /// <summary>
                /// Only serialized field for this class.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetSecondaryMoveFactor holder, likewise without a factor value.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetSecondaryMoveFactor_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // With the base reporting true, the result is true; with false, it
                                // is false.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetGeneralMoveFactor holder, again storing only the target weapon.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetGeneralMoveFactor_ : Parameters
        {
                /// <summary>
                /// Private target field; SetGeneralMoveFactor adds no argument beside it.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // The constant true on the left keeps this getter's value tied to
                                // the base class alone.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetReloadMoveFactor holder; SetModelActive's name ends in a type segment and carries an
        /// argument field, while this name ends in a bare underscore and carries none.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetReloadMoveFactor_ : Parameters
        {
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // Here too the result equals base.UsePropertyInstance, because
                                // ShowUsePropertyInstance returns true.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// SetAimMoveFactor holder; unlike the SetAimTrue and SetAimFalse holders for the skills,
        /// it targets PistolWeapon.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_SetAimMoveFactor_ : Parameters
        {
                /// <summary>
                /// Serialized target for SetAimMoveFactor; Unity writes it under
                /// m_propertyInstance.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Accessor for the SetAimMoveFactor target; getter only.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
        /// <summary>
        /// ResetMoveFactor holder, the last of the seventeen, with the standard single target
        /// field.
        /// </summary>
        [System.Serializable]
        public class GameCombatScriptsWeapons_NewWeaponsRangedPistolWeapon_Void_ResetMoveFactor_ : Parameters
        {
                /// <summary>
                /// Same private serialized name as every sibling, so each class here saves its
                /// target under m_propertyInstance.
                /// </summary>
                [UnityEngine.SerializeField]
                private NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > m_propertyInstance;
                protected override bool ShowUsePropertyInstance
                {
                        get
                        {
                                return true;
                        }
                }
                public override bool UsePropertyInstance
                {
                        get
                        {
                                // Returns true && base.UsePropertyInstance; for example, base
                                // false gives false and base true gives true.
                                return ShowUsePropertyInstance && base.UsePropertyInstance;
                        }
                }
                /// <summary>
                /// Exposes the stored target without a setter.
                /// </summary>
                public NGeneratedParam<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon > PropertyInstance
                {
                        get
                        {
                                return m_propertyInstance;
                        }
                }
        }
}
