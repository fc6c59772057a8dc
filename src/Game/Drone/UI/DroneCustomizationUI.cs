/*
 * Modal window where the player picks a drone weapon and skill from research-upgradeable configs
 * and can trigger the equipped skill. Before it shows, it reads the player's character entity,
 * displays the weapon and skill already stored there, and fills two lists with pooled entries for
 * each config that has a non-null current config. Picking a list entry writes that config's id
 * into the character's DroneWeaponComponent or DroneSkillComponent. Clicking the selected slot
 * clears it to ConfigId.Empty. Button and slot listeners are attached when the window is shown and
 * removed when hiding begins, and pooled entries are returned after it is hidden.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player;
using System.Collections.Generic;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Drone.UI
{
    public class DroneCustomizationUI : UIModalWindow
    {
        [SerializeField] private Button m_closeButton;

        [SerializeField] private DroneStatsInfoUI m_statsUI;

        [SerializeField] private DroneWeaponUI m_weaponUIPrefab;
        [SerializeField] private Transform m_weaponListParent;
        [SerializeField] private List<ResearchUpgradeableWeaponConfig> m_weapons;
        [SerializeField] private DroneWeaponUI m_selectedWeaponUI;
        [SerializeField] private TextMeshProUGUI m_weaponNameText;

        [SerializeField] private DroneSkillUI m_skillUIPrefab;
        [SerializeField] private Transform m_skillListParent;
        [SerializeField] private List<ResearchUpgradeableSkillConfig> m_skills;
        [SerializeField] private DroneSkillUI m_selectedSkillUI;
        [SerializeField] private TextMeshProUGUI m_skillNameText;
        [SerializeField] private Button m_activateSkillButton;

        /// <summary>
        /// Collects every entry taken from the pool in OnBeforeShow so that OnHidden can return
        /// them all; the list is cleared afterwards so a later show starts empty.
        /// </summary>
        private List<Component> m_poolItems = new List<Component>();
        /// <summary>
        /// Refreshed on every OnBeforeShow; the setup, switch and activate methods all read or
        /// write components on this entity.
        /// </summary>
        private Entity m_playerEntity;

        private Entity GetCharacterEntity()
        {
            // Looks up PlayerCharacterLogic on the GameData player object each time it is called.
            var player = Singleton<GameData>.Instance.Player.GetComponent<PlayerCharacterLogic>();
            return player.CharacterEntity;
        }

        protected override void OnBeforeShow()
        {
            // Must come before the two Setup calls, because they read the weapon and skill
            // components from this entity.
            m_playerEntity = GetCharacterEntity();
            SetupSelectedWeapon();
            SetupSelectedSkill();

            foreach (var weaponConfig in m_weapons)
            {
                // Configs whose CurrentConfig is null get no list entry.
                if (weaponConfig.CurrentConfig != null)
                {
                    var weaponUI = MonoSingleton<UIPool>.Instance.Get(m_weaponUIPrefab, m_weaponListParent);
                    weaponUI.Setup(weaponConfig);
                    weaponUI.OnSelect += OnSelectWeapon;
                    m_poolItems.Add(weaponUI);
                }
            }

            foreach (var skillConfig in m_skills)
            {
                if (skillConfig.CurrentConfig != null)
                {
                    var skillUI = MonoSingleton<UIPool>.Instance.Get(m_skillUIPrefab, m_skillListParent);
                    skillUI.Setup(skillConfig);
                    skillUI.OnSelect += OnSelectSkill;
                    m_poolItems.Add(skillUI);
                }
            }

            // Runs after the lists are built; the stats panel creates its rows on its first
            // Refresh and only updates values afterwards.
            m_statsUI.Refresh();
        }

        protected override void OnShown()
        {
            m_closeButton.onClick.AddListener(RemoveWinodw);
            m_activateSkillButton.onClick.AddListener(ActivateSkill);

            // Clicking a selected slot raises its OnSelect with the item it holds, and here that
            // event is routed to the deselect handlers, so the click unequips the item.
            m_selectedWeaponUI.OnSelect += OnDeselectWeapon;
            m_selectedSkillUI.OnSelect += OnDeselectSkill;
        }

        protected override void OnHideBegin()
        {
            // RemoveAllListeners also removes any other listeners on these buttons, not only the
            // ones added in OnShown.
            m_closeButton.onClick.RemoveAllListeners();
            m_activateSkillButton.onClick.RemoveAllListeners();

            m_selectedWeaponUI.OnSelect -= OnDeselectWeapon;
            m_selectedSkillUI.OnSelect -= OnDeselectSkill;
        }

        protected override void OnHidden()
        {
            foreach (var poolItem in m_poolItems)
            {
                MonoSingleton<UIPool>.Instance.Store(poolItem, true);
            }

            m_poolItems.Clear();
        }

        private void SetupSelectedWeapon()
        {
            var weaponComponent = ECS.Get<DroneWeaponComponent>(m_playerEntity);
            // The stored id is resolved through ObjectDatabase; when this yields null, the slot
            // shows its empty image and the name text is cleared.
            var weaponConfig = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ResearchUpgradeableWeaponConfig>(weaponComponent.WeaponConfig);

            m_selectedWeaponUI.Setup(weaponConfig);
            m_weaponNameText.text = weaponConfig == null ? "" : weaponConfig.CurrentConfig.name;
        }

        private void OnSelectWeapon(ResearchUpgradeableWeaponConfig weaponConfig)
        {
            m_selectedWeaponUI.Setup(weaponConfig);
            SwitchWeapon(weaponConfig);
        }

        private void OnDeselectWeapon(ResearchUpgradeableWeaponConfig weaponConfig)
        {
            m_selectedWeaponUI.Setup(null);
            SwitchWeapon(null);
        }

        private void SwitchWeapon(ResearchUpgradeableWeaponConfig weaponConfig)
        {
            var weaponComponent = ECS.Get<DroneWeaponComponent>(m_playerEntity);
            // Null maps to ConfigId.Empty, so deselecting leaves the component with no weapon id.
            weaponComponent.WeaponConfig = weaponConfig == null ? ConfigId.Empty : weaponConfig.Id;

            ECS.Set(m_playerEntity, weaponComponent);

            m_weaponNameText.text = weaponConfig == null ? "" : weaponConfig.CurrentConfig.name;
        }

        private void SetupSelectedSkill()
        {
            var skillComponent = ECS.Get<DroneSkillComponent>(m_playerEntity);
            var skillConfig = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ResearchUpgradeableSkillConfig>(skillComponent.SkillConfig);

            m_selectedSkillUI.Setup(skillConfig);
            m_skillNameText.text = skillConfig == null ? "" : skillConfig.CurrentConfig.name;
        }

        private void OnSelectSkill(ResearchUpgradeableSkillConfig skillConfig)
        {
            m_selectedSkillUI.Setup(skillConfig);
            SwitchSkill(skillConfig);
        }

        private void OnDeselectSkill(ResearchUpgradeableSkillConfig skillConfig)
        {
            m_selectedSkillUI.Setup(null);
            SwitchSkill(null);
        }

        private void SwitchSkill(ResearchUpgradeableSkillConfig skillConfig)
        {
            var skillComponent = ECS.Get<DroneSkillComponent>(m_playerEntity);
            // Null maps to ConfigId.Empty, so deselecting leaves the component with no skill id.
            skillComponent.SkillConfig = skillConfig == null ? ConfigId.Empty : skillConfig.Id;

            ECS.Set(m_playerEntity, skillComponent);

            m_skillNameText.text = skillConfig == null ? "" : skillConfig.CurrentConfig.name;
        }

        private void ActivateSkill()
        {
            var buffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(m_playerEntity);
            var skillLogic = Singleton<GameData>.Instance.Player.GetComponent<PlayerCharacterLogic>().ActiveSkillLogic;

            // The count of ActiveSkillBufferData entries is used as the key: with 2 entries, skill
            // logic 2 runs if present; otherwise only a warning is logged.
            if (skillLogic.Contains(buffer.Length))
            {
                skillLogic.Get(buffer.Length).Execute();
            }
            else
            {
                Debug.LogWarning($"No skill equiped or not applied(switch to Combat state)!");
            }
        }
    }
}
