/*
 * Draws an immediate-mode debug panel for the HyperCube boss fight, with buttons that make the
 * player nearly unkillable, equip a pistol, and switch the boss AI on or off or fire its attacks
 * on demand. The panel starts in phase-one mode and drives m_boss. Pressing the phase 2 button
 * kills the boss and records its Damageable object. From then on, the same buttons drive the
 * HyperCubeCoreArmLogic found two levels above that object. Start switches the boss's turret
 * spawner on.
 */
using Oblelin.Engine.Database;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube.Debug
{
    public class BossFightDebugUI : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the inspector; Start and every phase-one button dereference it.
        /// </summary>
        [SerializeField] private HyperCubeBossLogic m_boss;
        /// <summary>
        /// Null until the phase 2 button is pressed; once it is set, the panel switches to the
        /// phase-two buttons.
        /// </summary>
        private GameObject m_bossCore;
        /// <summary>
        /// Looked up from m_bossCore on the first phase-two GUI pass and cached after that.
        /// </summary>
        private HyperCubeCoreArmLogic m_bossPhase2;

        private void Start()
        {
            m_boss.TurretSpawner.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// OnGUI can run several times per frame, but GUILayout.Button returns true only on the
        /// event that registers the click, so each action fires once per click.
        /// </summary>
        private void OnGUI()
        {
            if (GUILayout.Button("God Mode + Weapon"))
            {
                var player = GameData.Instance.Player.GetComponent<BaseCharacterLogic>();
                
                // The stats are edited on a local copy and assigned back below, so the changes
                // hold even if CombatStats is a value type.
                var combatStats = player.CombatStats;

                // MaxValue is raised before Value, so a Value clamped to its maximum can still
                // reach float.MaxValue.
                player.HealthLogic.MaxValue = float.MaxValue;
                player.HealthLogic.Value = float.MaxValue;
                combatStats.HPBonus = float.MaxValue;

                combatStats.BaseEnergy = float.MaxValue;
                player.EnergyLogic.MaxValue = float.MaxValue;
                player.EnergyLogic.Value = float.MaxValue;

                player.CombatStats = combatStats;

                GiveWeapon();
            }
            
            if (GUILayout.Button("Weapon Only"))
            {
                GiveWeapon();
            }

            // Which button set is drawn depends only on whether the phase 2 button has been
            // pressed.
            if (m_bossCore == null)
            {
                if (GUILayout.Button("AI On"))
                {
                    m_boss.DebugEnableAI();
                }
                if (GUILayout.Button("AI Off"))
                {
                    m_boss.SetAIEnabled(false);
                }
                if (GUILayout.Button("Boss skill 1"))
                {
                    m_boss.SpawnTurret();
                }
                if (GUILayout.Button("Boss skill 2"))
                {
                    m_boss.GroundSpikeAttack();
                }
                if (GUILayout.Button("Boss skill 3"))
                {
                    m_boss.PortalPierce();
                }
                if (GUILayout.Button("Boss skill 4"))
                {
                    m_boss.SwipeAttack();
                }

                if (GUILayout.Button("Boss phase 2"))
                {
                    // OnDeath ends phase one. The core is taken from the boss's Damageable right
                    // afterwards, and that assignment hides the phase-one buttons from the next
                    // GUI pass on.
                    m_boss.OnDeath();
                    m_bossCore = m_boss.Damageable.gameObject;
                }
            }
            else
            {
                if (m_bossPhase2 == null)
                {
                    // The arm logic is expected exactly two transform levels above the core
                    // object.
                    m_bossPhase2 = m_bossCore.transform.parent.parent.GetComponent<HyperCubeCoreArmLogic>();
                }
                if (GUILayout.Button("AI On"))
                {
                    m_bossPhase2.SetAIEnabled(true);
                }
                if (GUILayout.Button("AI Off"))
                {
                    m_bossPhase2.SetAIEnabled(false);
                }
                if (GUILayout.Button("Boss skill 1"))
                {
                    // In phase two, skill 1 maps to Idle rather than to an attack.
                    m_bossPhase2.Idle();
                }
                if (GUILayout.Button("Boss skill 2"))
                {
                    m_bossPhase2.PierceAttack();
                }
                if (GUILayout.Button("Boss skill 3"))
                {
                    m_bossPhase2.RippleAttack();
                }
                if (GUILayout.Button("Boss skill 4"))
                {
                    m_bossPhase2.SlapAttack();
                }
            }
        }

        /// <summary>
        /// Equips the first weapon config named OblelinPistolConfig in the primary slot; nothing
        /// happens if none is found.
        /// </summary>
        private void GiveWeapon()
        {
            // Fetched as PlayerCharacterLogic here, because ReplaceWeapon is called on it; the
            // god-mode branch uses BaseCharacterLogic.
            var player = GameData.Instance.Player.GetComponent<PlayerCharacterLogic>();
            var weaponItemConfigs = ObjectDatabase.Instance.GetObjectsList<Item.EquipmentItemConfig>();
            
            foreach (var item in weaponItemConfigs)
            {
                // Matches on the asset name of the equipment config and also requires it to be a
                // BaseWeaponConfig; the break makes the first match win.
                if (item.EquipmentConfig is BaseWeaponConfig && item.EquipmentConfig.name == "OblelinPistolConfig")
                {
                    // Replaces whatever sits in the primary weapon slot, passing 1 as the last
                    // argument.
                    player.ReplaceWeapon(item, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryWeapon, 1);
                    break;
                }
            }
        }
    }
}
