/*
 * Reads a bool property from a component found for the processor, choosing the getter from a
 * two-level table keyed by TypeData.Index and then PropertyData.Index. Unlike the method table,
 * the getters take only the processor. There is no Parameters cast and no property-instance
 * option, so every entry resolves its object through NTarget.Get<T>. The getter runs on every
 * GetValue call, so the result reflects the component's current state rather than a stored copy.
 */
using System.Collections.Generic;

namespace Engine.NGraph.Runtime.Generated
{
    /// <summary>
    /// TypeData and PropertyData are inherited. Both indexes must match an entry below, or GetValue
    /// throws KeyNotFoundException.
    /// </summary>
    public class NSystemBooleanPropertyParam : NPropertyGeneratedParam<bool>
    {
        /// <summary>
        /// The same inner key can sit under several outer keys, and it then reads the property of
        /// the same name on a different type. For example, 6765650585961857618 reads IsNotAiming on
        /// GrenadeBulletActiveSkill, ShockwaveActiveSkill, StickyGrenadeActiveSkill or
        /// PistolWeapon, depending on TypeData.Index. Likewise, 5859457015221364168 reads IsRolling
        /// on either PlayerBehaviour or RollLogic. The inner key alone therefore does not identify
        /// a getter. The field initializer builds this table separately for each instance.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, System.Func<NProcessor, bool>>> m_funcMap = new Dictionary<long, Dictionary<long, System.Func<NProcessor, bool>>>
        {
            {4320824884302337881, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {-6013475956909322639, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsInteracting},
                    {-7982624753223297044, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsInteract},
                    {-3850604005489405502, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsKnockback},
                    {5859457015221364168, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsRolling},
                    {8190957812119072111, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsRevive},
                    {8376455660810446354, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsDead},
                    {-1190835492683718877, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsWeaponBlocked},
                    {7871659538401252768, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsTimeline},
                    {-3780389658538120500, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsExecutingSkill},
                    {2377190414616707575, p => NTarget.Get<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour>(p).IsWeaponActive},
                }
            },
            {-1071577140212162809, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {-775006517981331049, p => NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).IsPowerRoll},
                    {5859457015221364168, p => NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).IsRolling},
                    {2012175012763843267, p => NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).IsRecharging},
                }
            },
            {5720086317302086273, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {5922327705960662057, p => NTarget.Get<Game.Drone.DroneInteractionLogic>(p).QueueNotEmpty},
                    {1648664638142904160, p => NTarget.Get<Game.Drone.DroneInteractionLogic>(p).HasSelected},
                    {-6775673423483539201, p => NTarget.Get<Game.Drone.DroneInteractionLogic>(p).HasApproachedSelected},
                }
            },
            {-4947430949073826033, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {3397653430863988829, p => NTarget.Get<Game.Drone.DroneLogic>(p).InConversation},
                }
            },
            {1889649680456601298, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {6765650585961857618, p => NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).IsNotAiming},
                    {-3568766673920253842, p => NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).IsNotLookAt},
                }
            },
            {-8625544368020855378, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {-3568766673920253842, p => NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).IsNotLookAt},
                }
            },
            {-4053052800657588350, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {4611773808434219881, p => NTarget.Get<Game.Combat.Scripts.Skills.ShockwaveActiveSkill>(p).IsAimingHold},
                    {6765650585961857618, p => NTarget.Get<Game.Combat.Scripts.Skills.ShockwaveActiveSkill>(p).IsNotAiming},
                }
            },
            {-5994107648472723629, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {6765650585961857618, p => NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).IsNotAiming},
                    {-3568766673920253842, p => NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).IsNotLookAt},
                }
            },
            {4760207238185124464, new Dictionary<long, System.Func<NProcessor, bool>>
                {
                    {3240008024205170764, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsAllBlocked},
                    {6499804143291943390, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsSkillBlocked},
                    {520374948248888298, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsReloadBlocked},
                    {5056418537156572224, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsSecondaryBlocked},
                    {-45317950395089872, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsPrimaryBlocked},
                    {1885459685589950431, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsPrimaryActionAllowed},
                    {-8260779264705182146, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsForcedPrimaryActionAllowed},
                    {-4994540165959139253, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsSecondaryActionAllowed},
                    {-5472681755674393890, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsForcedSecondaryActionAllowed},
                    {6870029527849156951, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsAiming},
                    {6765650585961857618, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsNotAiming},
                    {-1855380271074851408, p => NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).IsOverheated},
                }
            },
        };

        /// <summary>
        /// Example trace: TypeData.Index -1071577140212162809 with PropertyData.Index
        /// 2012175012763843267 returns IsRecharging from the RollLogic that NTarget.Get supplies.
        /// The same type index with 5859457015221364168 returns RollLogic.IsRolling, not the
        /// PlayerBehaviour property of that name.
        /// </summary>
        public override bool GetValue(NProcessor processor)
        {
            // Errors from NTarget.Get or from the property getter propagate unchanged; no default
            // value is substituted.
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }
    }
}
