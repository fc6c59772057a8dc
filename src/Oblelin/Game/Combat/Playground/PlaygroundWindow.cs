/*
 * Draws an in-game debug panel with Unity's immediate-mode GUI. From it a tester can spawn
 * creatures, swap the player's equipment and skills, inspect combat stats and switch playground
 * settings. While closed, OnGUI draws only a "Playground" button. Once opened, it turns off
 * gameplay input and draws DrawMenu plus the one submenu picked by m_mode. Every action goes to
 * the PlaygroundController singleton; this class holds only UI state (text fields, toggles, scroll
 * positions), which it must store between GUI calls because IMGUI keeps none of its own.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Game.Building;
using Oblelin.Game.Character;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.Combat.Playground
{
	public class PlaygroundWindow : MonoBehaviour
	{
		/// <summary>
		/// Screen-space pixel rectangle that holds the whole panel. It is serialized, so it can be
		/// moved or resized in the inspector.
		/// </summary>
		[SerializeField] private Rect m_windowArea = new(100, 100, 1000, 1000);

		/// <summary>
		/// Each ScrollViewScope returns the updated position. It has to be written back to these
		/// fields, or the view snaps back to the top on the next GUI call.
		/// </summary>
		private Vector2 m_creatureListScroll = Vector2.zero;
		private Vector2 m_creatureStatsScroll = Vector2.zero;
		private Vector2 m_characterClassScroll = Vector2.zero;

		/// <summary>
		/// Kept as raw text because TextField edits strings. It is parsed only when a creature
		/// button is clicked, and the spawn is skipped if either field fails to parse.
		/// </summary>
		private string m_creatureCount = "1";
		private string m_creatureLevel = "1";

		/// <summary>
		/// Chooses the submenu drawn next to the main menu. None shows the menu alone.
		/// </summary>
		private Mode m_mode = Mode.None;

		private Vector2 m_primaryWeaponScroll = Vector2.zero;
		private Vector2 m_secondaryWeaponScroll = Vector2.zero;

		/// <summary>
		/// Text mirror of m_equipmentLevel. DrawEquipmentToolbar rewrites it on every call from the
		/// parsed and clamped value, so the field always shows the level that will actually be
		/// used.
		/// </summary>
		private string m_equipmentLevelText = "1";
		private int m_equipmentLevel = 1;

		private const int MAX_SPAWN = 20;

		/// <summary>
		/// One scroll position per active skill slot, allocated in Start to the number of SkillSlot
		/// values. DrawActiveSkillList indexes it by slot.
		/// </summary>
		private Vector2[] m_skillScroll;
		private int m_skillCount;

		private Vector2 m_statScroll = Vector2.zero;
		private Vector2 m_passiveSkillScroll = Vector2.zero;

		/// <summary>
		/// Cached in Start from the same controller property that DrawCreatureMenu reads for button
		/// names. The button index i is used to pick the config here, so the two lists must match.
		/// </summary>
		private List<AICharacterEntityConfig> m_configs;

		/// <summary>
		/// Stored as the enum, but it round-trips through an int for SelectionGrid. A grid index
		/// maps back to the right enum value only if the enum's values run 0, 1, 2… in the same
		/// order as CLASSES_NAME.
		/// </summary>
		private AICharacterClass m_characterClass;

		private bool m_drawDps;

		/// <summary>
		/// Built once, in EnumTraits order, as the labels for the class selection grid.
		/// </summary>
		private static readonly string[] CLASSES_NAME =
			EnumTraits<AICharacterClass>.Values.Select(x => x.ToString()).ToArray();

		/// <summary>
		/// Mirrors the value last sent to the controller. DrawMenu compares the toggle against it
		/// and calls SetInvulnerable only when it changes, not every frame.
		/// </summary>
		private bool m_invulnerable;
		private bool m_enableAI;
		/// <summary>
		/// When false, OnGUI draws only the open button. Opening and closing also switch gameplay
		/// input off and on.
		/// </summary>
		private bool m_opened;
		private bool m_infinite;

		private enum Mode
		{
			None,
			Creature,
			Weapon,
			Armor,
			Helmet,
			Backpack,
			Artifact,
			Accessory,
			ActiveSkills,
			PassiveSkills,
			StatsInfo
		}

		/// <summary>
		/// Character whose stats DrawStatsInfo shows. It stays set across mode switches until
		/// another button is clicked.
		/// </summary>
		private global::Game.General.Scripts.Player.Base.BaseCharacterLogic m_selectedCharacter;

		/// <summary>
		/// Must run before OnGUI draws the active skill menu, because m_skillScroll and
		/// m_skillCount are set only here.
		/// </summary>
		private void Start()
		{
			m_configs = MonoSingleton<PlaygroundController>.Instance.AICharacterConfigs;
			m_skillCount = EnumTraits<global::Game.Combat.Scripts.Skills.Base.SkillSlot>.Values.Count;
			m_skillScroll = new Vector2[m_skillCount];
		}

		private void DrawCreatureMenu()
		{
			var presets = MonoSingleton<PlaygroundController>.Instance.AICharacterConfigs;

			using (new GUILayout.VerticalScope(GUILayout.Width(50)))
			{
				using (new GUILayout.HorizontalScope())
				{
					GUILayout.Label("Count :");
					m_creatureCount = GUILayout.TextField(m_creatureCount, GUILayout.Width(50));
				}

				using (new GUILayout.HorizontalScope())
				{
					GUILayout.Label("Level :");
					m_creatureLevel = GUILayout.TextField(m_creatureLevel, GUILayout.Width(50));
				}

				m_enableAI = GUILayout.Toggle(m_enableAI, "Enable AI", GUILayout.Width(100));
				m_infinite = GUILayout.Toggle(m_infinite, "Infinite Mode", GUILayout.Width(100));
			}

			// A single-column grid, so the classes stack vertically. The chosen class applies to
			// the next spawn only.
			m_characterClass = (AICharacterClass)GUILayout.SelectionGrid((int)m_characterClass, CLASSES_NAME, 1,
				GUILayout.Width(100));

			using (var scroll = new GUILayout.ScrollViewScope(m_creatureListScroll, GUILayout.Width(300),
				       GUILayout.Height(500)))
			{
				m_creatureListScroll = scroll.scrollPosition;

				for (var i = 0; i < presets.Count; i++)
				{
					if (GUILayout.Button(presets[i].name))
					{
						// Count and level are only parsed, not range-checked. Whatever integer is
						// typed, negative included, goes straight to SpawnCreature.
						if (int.TryParse(m_creatureCount, out var count) &&
						    int.TryParse(m_creatureLevel, out var level))
						{
							MonoSingleton<PlaygroundController>.Instance.SpawnCreature(
								new SpawnOptions
								{
									Config = m_configs[i],
									Count = count,
									EnableAI = m_enableAI,
									Infinite = m_infinite,
									CharacterClass = m_characterClass,
									Level = level
								});

							// A successful spawn closes the creature submenu; a parse failure
							// leaves it open.
							m_mode = Mode.None;
						}
					}
				}
			}
		}

		/// <summary>
		/// Lists the player and every character known to CombatManager as buttons. The selected
		/// one's health, energy, level, attributes and non-zero combat stats appear beside the
		/// list.
		/// </summary>
		private void DrawStatsInfo()
		{
			var characters = MonoSingleton<CombatManager>.Instance.Characters;
			using (new GUILayout.HorizontalScope())
			{
				using (var scroll = new GUILayout.ScrollViewScope(m_creatureStatsScroll, GUILayout.Width(300),
					       GUILayout.Height(500)))
				{
					m_creatureStatsScroll = scroll.scrollPosition;
					if (GUILayout.Button("Player"))
					{
						m_selectedCharacter = MonoSingleton<PlaygroundController>.Instance.Player;
					}

					foreach (var t in characters)
					{
						if (GUILayout.Button(t.gameObject.name))
						{
							m_selectedCharacter = t;
						}
					}
				}

				if (m_selectedCharacter != null)
				{
					using (new GUILayout.VerticalScope())
					{
						var characterEntity = m_selectedCharacter.CharacterEntity;
						// Colours the header labels green. The reset to white below runs inside
						// the same selected-character branch, so later GUI calls are not tinted.
						GUI.contentColor = Color.green;
						GUILayout.Label($"Max HP : {m_selectedCharacter.Damageable.HealthLogic.MaxValue}");
						GUILayout.Label($"Max Energy : {m_selectedCharacter.EnergyLogic.MaxValue}");
						// The player keeps its level in a BaseLevelData object, while other
						// characters carry a LevelComponent. The reference check against the
						// controller's Player chooses which one to read.
						if (m_selectedCharacter == MonoSingleton<PlaygroundController>.Instance.Player)
						{
							var baseLevelData = characterEntity.GetObject<global::Game.Character.Scripts.Level.BaseLevelData>();
							GUILayout.Label($"Level : {baseLevelData.Level}");
						}
						else
						{
							var levelComponent = characterEntity.Get<LevelComponent>();
							GUILayout.Label($"Level : {levelComponent.Level}");
						}

						GUILayout.Label("Attributes : ");
						var attributes = characterEntity.Get<CharacterAttributesComponent>();
						foreach (var attribute in EnumTraits<CharacterAttribute>.Values)
						{
							GUILayout.Label($"{attribute}: {attributes.Get(attribute)} ");
						}

						var stats = new CombatStatsDataProvider(m_selectedCharacter.CombatStats);
						GUILayout.Label($"EnergyReg : {stats.GetEnergyReg()}");
						GUILayout.Label($"RollCooldown : {stats.GetRollCooldown()}");
					}

					GUI.contentColor = Color.white;
					GUILayout.Label("Stats :");
					using (var scroll = new GUILayout.ScrollViewScope(m_statScroll, GUILayout.Width(300),
						       GUILayout.Height(500)))
					{
						m_statScroll = scroll.scrollPosition;

						foreach (var kp in m_selectedCharacter.CombatStats.Data)
						{
							// Zero-valued stats are hidden to keep the list short, so a stat that
							// drops to 0 disappears from view.
							if (kp.Value == 0)
								continue;

							GUILayout.Label($"{kp.Key}: {kp.Value} ");
						}
					}
				}
			}
		}

		/// <summary>
		/// Shared list drawer for weapons and all other equipment slots. The scroll position is
		/// passed by ref so the caller's field is updated. A click invokes onSelected with the
		/// config and the current m_equipmentLevel.
		/// </summary>
		private void DrawWeaponList(string title, ref Vector2 scroll, List<EquipmentItemConfig> weaponConfigs,
			System.Action<EquipmentItemConfig, int> onSelected)
		{
			using (new GUILayout.VerticalScope())
			{
				GUILayout.Label(title);
				using (var s = new GUILayout.ScrollViewScope(scroll, GUILayout.Width(350), GUILayout.Height(500)))
				{
					scroll = s.scrollPosition;

					for (var i = 0; i < weaponConfigs.Count; i++)
					{
						if (GUILayout.Button(weaponConfigs[i].name))
						{
							onSelected?.Invoke(weaponConfigs[i], m_equipmentLevel);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws one slot's column of active skills, grouped under each SkillAttribute that has at
		/// least one skill. Clicking a button assigns that skill to slot index via the controller.
		/// </summary>
		private void DrawActiveSkillList(int index, List<global::Game.Combat.Scripts.Skills.Base.BaseActiveSkillConfig> skillConfigs)
		{
			using (var scroll = new GUILayout.ScrollViewScope(m_skillScroll[index], GUILayout.Width(210),
				       GUILayout.Height(500)))
			{
				m_skillScroll[index] = scroll.scrollPosition;

				foreach (var attribute in EnumTraits<global::Game.Combat.Scripts.Skills.SkillAttribute>.Values)
				{
					// Filtered fresh on every GUI call. Attributes with no matching skills get
					// neither a label nor buttons.
					var attributeSkills = skillConfigs.Where(c => c.SkillAttribute == attribute).ToList();
					if (attributeSkills.Count > 0)
					{
						GUILayout.Label($"{attribute} : ", GUILayout.Width(180));
						for (var i = 0; i < attributeSkills.Count; i++)
						{
							// Shortens the asset name for display by removing every occurrence of
							// "Active", "Skill" and "Config". For example,
							// "FireballActiveSkillConfig" shows as "Fireball".
							if (GUILayout.Button(attributeSkills[i].name.Replace("Active", "").Replace("Skill", "")
								    .Replace("Config", ""), GUILayout.Width(180)))
							{
								MonoSingleton<PlaygroundController>.Instance.ChangeActiveSkill(index, attributeSkills[i]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The left column lists passive skills by attribute and sends each click to
		/// ChangePassiveSkill. The right column reads the player entity's passive skill buffer to
		/// show what is currently enabled.
		/// </summary>
		private void DrawPassiveSkillsMenu()
		{
			using (var scroll = new GUILayout.ScrollViewScope(m_passiveSkillScroll, GUILayout.Width(210),
				       GUILayout.Height(500)))
			{
				m_passiveSkillScroll = scroll.scrollPosition;
				foreach (var attribute in EnumTraits<global::Game.Combat.Scripts.Skills.SkillAttribute>.Values)
				{
					var passiveSkill =
						MonoSingleton<PlaygroundController>.Instance.PassiveSkills.Where(c =>
							c.SkillAttribute == attribute).ToList();
					if (passiveSkill.Count > 0)
					{
						using (new GUILayout.HorizontalScope())
						{
							GUILayout.Label($"{attribute} : ", GUILayout.Width(90));
							// The Moving attribute gets no SelectAll button; its skills can only
							// be picked one at a time.
							if (attribute != global::Game.Combat.Scripts.Skills.SkillAttribute.Moving)
							{
								if (GUILayout.Button("SelectAll", GUILayout.Width(90)))
								{
									// SelectAll calls ChangePassiveSkill once for each skill under
									// this attribute, in list order.
									for (var i = 0; i < passiveSkill.Count; i++)
									{
										MonoSingleton<PlaygroundController>.Instance.ChangePassiveSkill(
											passiveSkill[i]);
									}
								}
							}
						}

						for (var i = 0; i < passiveSkill.Count; i++)
						{
							if (GUILayout.Button(
								    passiveSkill[i].name.Replace("Passive", "").Replace("Skill", "")
									    .Replace("Config", ""), GUILayout.Width(180)))
							{
								MonoSingleton<PlaygroundController>.Instance.ChangePassiveSkill(passiveSkill[i]);
							}
						}
					}
				}
			}

			using (new GUILayout.VerticalScope())
			{
				GUILayout.Label("Enabled Passive skills : ");
				using (new GUILayout.ScrollViewScope(m_passiveSkillScroll, GUILayout.Width(210), GUILayout.Height(500)))
				{
					// Empty buffer slots hold ConfigId.Empty and are skipped. Every other ID is
					// resolved through ObjectDatabase to get a display name.
					var passiveSkills =
						GameData.Instance.PlayerEntity.GetDynamicBuffer<global::Game.Combat.Scripts.Skills.Base.PassiveSkillBufferData>();
					for (var i = 0; i < passiveSkills.Length; i++)
					{
						if (passiveSkills[i].ConfigID == ConfigId.Empty)
							continue;

						var config = SingletonScriptableObject<ObjectDatabase>.Instance
							.GetObject<global::Game.Combat.Scripts.Skills.Base.BasePassiveSkillConfig>(passiveSkills[i].ConfigID);
						GUILayout.Label(config.name.Replace("Passive", "").Replace("Skill", "")
							.Replace("Config", ""));
					}
				}
			}
		}

		private void DrawActiveSkillsMenu()
		{
			var skillConfigs = MonoSingleton<PlaygroundController>.Instance.ActiveSkills;
			using (new GUILayout.HorizontalScope())
			{
				// One vertical column per skill slot. The label is 1-based, while the index passed
				// on stays 0-based.
				for (var i = 0; i < m_skillCount; i++)
				{
					using (new GUILayout.VerticalScope(GUILayout.Width(75)))
					{
						GUILayout.Label($"Active Skill {i + 1}");
						DrawActiveSkillList(i, skillConfigs);
					}
				}
			}
		}

		/// <summary>
		/// Parses the level field each call. Valid numbers are clamped to at least 1, so "0" or
		/// "-5" become 1. Anything unparseable, including an empty field, resets both text and
		/// value to 1.
		/// </summary>
		private void DrawEquipmentToolbar()
		{
			using (new GUILayout.HorizontalScope())
			{
				GUILayout.Label($"Level :");
				m_equipmentLevelText = GUILayout.TextField(m_equipmentLevelText, GUILayout.Width(50));

				if (int.TryParse(m_equipmentLevelText, out var level))
				{
					m_equipmentLevel = Mathf.Clamp(level, 1, int.MaxValue);
					m_equipmentLevelText = m_equipmentLevel.ToString();
				}
				else
				{
					m_equipmentLevelText = 1.ToString();
					m_equipmentLevel = 1;
				}
			}
		}

		private void DrawWeaponsMenu()
		{
			// Both columns list the same weapon configs. Only the callback differs, routing a
			// click to the primary or secondary weapon.
			var weaponConfigs = MonoSingleton<PlaygroundController>.Instance.WeaponItemConfigs;
			DrawEquipmentToolbar();
			DrawWeaponList("Primary Weapon", ref m_primaryWeaponScroll, weaponConfigs, OnPrimaryWeaponSelected);
			DrawWeaponList("Secondary Weapon", ref m_secondaryWeaponScroll, weaponConfigs, OnSecondaryWeaponSelected);
		}

		/// <summary>
		/// Reuses m_primaryWeaponScroll, so the armor, helmet, backpack and artifact lists share
		/// their scroll position with the primary weapon list.
		/// </summary>
		private void DrawEquipmentMenu(List<EquipmentItemConfig> configs, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot slot)
		{
			DrawEquipmentToolbar();

			DrawWeaponList(slot.ToString(), ref m_primaryWeaponScroll, configs,
				(config, level) => { OnEquipmentSelected(config, slot, level); });
		}

		/// <summary>
		/// Two columns over the same accessory configs. The lambda captures which accessory slot a
		/// click fills, and the columns reuse the primary and secondary weapon scroll positions.
		/// </summary>
		private void DrawAccessoryMenu()
		{
			DrawEquipmentToolbar();

			DrawWeaponList(global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryAccessory.ToString(),
				ref m_primaryWeaponScroll, MonoSingleton<PlaygroundController>.Instance.AccessoryItemConfigs,
				(config, level) => { OnEquipmentSelected(config, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryAccessory, level); });

			DrawWeaponList(global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.SecondaryAccessory.ToString(),
				ref m_secondaryWeaponScroll, MonoSingleton<PlaygroundController>.Instance.AccessoryItemConfigs,
				(config, level) =>
				{
					OnEquipmentSelected(config, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.SecondaryAccessory, level);
				});
		}

		private void OnEquipmentSelected(EquipmentItemConfig config, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot slot, int level)
		{
			MonoSingleton<PlaygroundController>.Instance.ChangeEquipment(config, slot, level);
		}

		private void OnPrimaryWeaponSelected(EquipmentItemConfig equipmentItemConfig, int level)
		{
			MonoSingleton<PlaygroundController>.Instance.ChangePrimaryWeapon(equipmentItemConfig, level);
		}

		private void OnSecondaryWeaponSelected(EquipmentItemConfig equipmentItemConfig, int level)
		{
			MonoSingleton<PlaygroundController>.Instance.ChangeSecondaryWeapon(equipmentItemConfig, level);
		}

		/// <summary>
		/// Draws the fixed button column. Mode buttons toggle m_mode between their own mode and
		/// None, so clicking the active one closes its submenu and clicking another switches to it.
		/// </summary>
		private void DrawMenu()
		{
			using (new GUILayout.VerticalScope(GUILayout.Width(150)))
			{
				if (GUILayout.Button("Close"))
				{
					// Undoes what the open button in OnGUI did: hides the panel, clears the
					// submenu and gives input back to gameplay.
					m_opened = false;
					m_mode = Mode.None;
					MonoSingleton<InputManager>.Instance.SetGameplayActive(true);
				}

				if (GUILayout.Button("Spawn Creature"))
				{
					m_mode = m_mode == Mode.Creature ? Mode.None : Mode.Creature;
				}

				if (GUILayout.Button("Stats"))
				{
					m_mode = m_mode == Mode.StatsInfo ? Mode.None : Mode.StatsInfo;
				}

				if (GUILayout.Button("Enable AI"))
				{
					MonoSingleton<PlaygroundController>.Instance.EnableAI(true);
				}

				if (GUILayout.Button("Disable AI"))
				{
					MonoSingleton<PlaygroundController>.Instance.EnableAI(false);
				}

				if (GUILayout.Button("Change Weapon"))
				{
					m_mode = m_mode == Mode.Weapon ? Mode.None : Mode.Weapon;
				}

				if (GUILayout.Button("Armor"))
				{
					m_mode = m_mode == Mode.Armor ? Mode.None : Mode.Armor;
				}

				if (GUILayout.Button("Helmet"))
				{
					m_mode = m_mode == Mode.Helmet ? Mode.None : Mode.Helmet;
				}

				if (GUILayout.Button("Backpack"))
				{
					m_mode = m_mode == Mode.Backpack ? Mode.None : Mode.Backpack;
				}

				if (GUILayout.Button("Accessory"))
				{
					m_mode = m_mode == Mode.Accessory ? Mode.None : Mode.Accessory;
				}

				if (GUILayout.Button("Artifact"))
				{
					m_mode = m_mode == Mode.Artifact ? Mode.None : Mode.Artifact;
				}

				if (GUILayout.Button("Active Skills"))
				{
					m_mode = m_mode == Mode.ActiveSkills ? Mode.None : Mode.ActiveSkills;
				}

				if (GUILayout.Button("Passive Skills"))
				{
					m_mode = m_mode == Mode.PassiveSkills ? Mode.None : Mode.PassiveSkills;
				}

				var invulnerable = GUILayout.Toggle(m_invulnerable, "Invulnerable");
				if (invulnerable != m_invulnerable)
				{
					m_invulnerable = invulnerable;
					MonoSingleton<PlaygroundController>.Instance.SetInvulnerable(m_invulnerable);
				}

				// Read by OnGUI before the open check, so the DPS panel stays visible after the
				// playground is closed.
				m_drawDps = GUILayout.Toggle(m_drawDps, "Show DPS");

				if (GUILayout.Button("Reset Health"))
				{
					MonoSingleton<PlaygroundController>.Instance.ResetHealth();
				}

				if (GUILayout.Button("Reset HQ Health"))
				{
					MonoSingleton<PlaygroundController>.Instance.ResetHQHealth();
				}

				if (GUILayout.Button("Set Day"))
				{
					MonoSingleton<PlaygroundController>.Instance.SetTimeOfDay(true);
				}

				if (GUILayout.Button("Set Night"))
				{
					MonoSingleton<PlaygroundController>.Instance.SetTimeOfDay(false);
				}
			}
		}

		/// <summary>
		/// Called by Unity for each GUI event, possibly several times per frame. Layout and input
		/// are handled in the same pass, so a button's effect takes hold inside the call that
		/// detects the click.
		/// </summary>
		private void OnGUI()
		{
			using (new GUILayout.HorizontalScope())
			{
				// Drawn outside the window area, so its placement does not depend on m_windowArea.
				if (m_drawDps)
				{
					DrawDpsDebug();
				}

				using (new GUILayout.AreaScope(m_windowArea))
				{
					// Uses the box skin while open to frame the panel, and the plain label skin
					// while only the open button is shown.
					using (new GUILayout.HorizontalScope(m_opened ? GUI.skin.box : GUI.skin.label))
					{
						if (!m_opened)
						{
							if (GUILayout.Button("Playground", GUILayout.Width(150)))
							{
								MonoSingleton<InputManager>.Instance.SetGameplayActive(false);
								m_opened = true;
							}
							else
							{
								// Returning from inside the using blocks still disposes the
								// scopes, so the layout groups stay balanced while the panel is
								// closed.
								return;
							}
						}

						DrawMenu();

						// None has no case, so only the main menu column is drawn.
						switch (m_mode)
						{
							case Mode.Creature:
								DrawCreatureMenu();
								break;
							case Mode.Weapon:
								DrawWeaponsMenu();
								break;
							case Mode.Armor:
								DrawEquipmentMenu(MonoSingleton<PlaygroundController>.Instance.ArmorItemConfigs, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Armor);
								break;
							case Mode.Backpack:
								DrawEquipmentMenu(MonoSingleton<PlaygroundController>.Instance.BackpackItemConfigs,
									global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Backpack);
								break;
							case Mode.Helmet:
								DrawEquipmentMenu(MonoSingleton<PlaygroundController>.Instance.HelmetItemConfigs, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Helmet);
								break;
							case Mode.Accessory:
								DrawAccessoryMenu();
								break;
							case Mode.Artifact:
								DrawEquipmentMenu(MonoSingleton<PlaygroundController>.Instance.ArtifactItemConfigs, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Artifact);
								break;
							case Mode.ActiveSkills:
								DrawActiveSkillsMenu();
								break;
							case Mode.PassiveSkills:
								DrawPassiveSkillsMenu();
								break;
							case Mode.StatsInfo:
								DrawStatsInfo();
								break;
						}
					}
				}
			}
		}

		private void OnCreatureSelected(CreatureCharacterLogic creatureCharacterLogic)
		{
		}

		/// <summary>
		/// DPS is accumulated damage divided by the controller's timer. For example, 300 damage
		/// over 12 s gives 25, and a timer of 0 or less shows 0 instead of dividing. The "F" format
		/// prints the values with the default two decimals.
		/// </summary>
		private void DrawDpsDebug()
		{
			using (new GUILayout.VerticalScope(GUI.skin.box, GUILayout.Width(150)))
			{
				GUILayout.Label("DPS Debug");

				var damage = MonoSingleton<PlaygroundController>.Instance.GetDebugDamage();
				var time = MonoSingleton<PlaygroundController>.Instance.DpsDebugTimer;
				var dps = time > 0f ? damage / time : 0f;

				GUILayout.Label($"Damage Time : {time:F}s");
				GUILayout.Label($"Damage : {damage:F}");
				GUILayout.Label($"DPS : {dps:F}");

				if (GUILayout.Button("Reset DPS Debug"))
				{
					MonoSingleton<PlaygroundController>.Instance.ResetDebugDps();
				}
			}
		}
	}
}
