/*
 * Combat sandbox driver. On awake it loads character, skill and equipment configs from the object
 * database, and after each zone load it tracks the player so that the player's death pops a
 * redeploy pod. Update runs one mode at a time: position selection raycasts the cursor and, on a
 * left release, spawns a grid of AI characters whose deaths are tracked; creature selection
 * reports hovered creatures to a callback. The public methods change the player's invulnerability,
 * health, equipment and skill buffers, switch lighting volumes, and sum damage from DPS dummies
 * against a running timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Building;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Game.AI.Scripts;
using Game.General.Scripts;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Armor.Base;
using Game.Combat.Scripts.Backpack.Base;
using Game.Combat.Scripts.Helmet.Base;
using Game.Combat.Scripts.Accessory.Base;
using Game.Combat.Scripts.Artifact.Base;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Unity.Entities;
using EquipmentItemConfig = Oblelin.Game.Item.EquipmentItemConfig;

namespace Oblelin.Game.Combat.Playground;

/// <summary>
/// Settings that one spawn batch carries from SpawnCreature to SpawnAtPosition. When Infinite is
/// set, spawned creatures are sent against the infinite target.
/// </summary>
public class SpawnOptions
{
	public bool EnableAI { get; set; }

	public AICharacterEntityConfig Config { get; set; }

	public int Count { get; set; }

	public bool Infinite { get; set; }

	public AICharacterClass CharacterClass { get; set; }

	public int Level { get; set; }
}

public class PlaygroundController : MonoSingleton<PlaygroundController>
{
	/// <summary>
	/// In None, Update does nothing; each of the other two modes picks the handler that runs every
	/// frame.
	/// </summary>
	private enum Mode
	{
		None,
		PositionSelection,
		CreatureSelection
	}

	public List<AICharacterEntityConfig> AICharacterConfigs { get; private set; } = new List<AICharacterEntityConfig>();

	public List<BaseActiveSkillConfig> ActiveSkills { get; private set; } = new List<BaseActiveSkillConfig>();

	public List<BasePassiveSkillConfig> PassiveSkills { get; private set; } = new List<BasePassiveSkillConfig>();

	public List<EquipmentItemConfig> WeaponItemConfigs { get; private set; }

	public List<EquipmentItemConfig> ArmorItemConfigs { get; private set; }

	public List<EquipmentItemConfig> HelmetItemConfigs { get; private set; }

	public List<EquipmentItemConfig> BackpackItemConfigs { get; private set; }

	public List<EquipmentItemConfig> ArtifactItemConfigs { get; private set; }

	public List<EquipmentItemConfig> AccessoryItemConfigs { get; private set; }

	public bool DpsDebugEnabled { get; private set; }

	public float DpsDebugTimer { get; private set; }

	[SerializeField]
	private Transform m_positionCircle;

	[SerializeField]
	private Transform m_infiniteTarget;

	[SerializeField]
	private GameObject m_dayVolume;

	[SerializeField]
	private GameObject m_nightVolume;

	/// <summary>
	/// One shared instance is used, so DeattachReceivingAffect is given the same object that
	/// AttachReceivingAffect added.
	/// </summary>
	private static readonly InvulnerableDamageAffect INVULNERABLE_AFFECT = new InvulnerableDamageAffect();

	/// <summary>
	/// These are collected once in OnAwake, inactive ones included; dummies created later are never
	/// summed.
	/// </summary>
	private DpsDebug[] m_dpsDebugs;

	private Mode m_mode;

	private SpawnOptions m_spawnOptions;

	private CreatureCharacterLogic m_selectedCreature;

	private Camera m_mainCamera;

	private LayerMask m_spawnMask;

	private LayerMask m_enemyMask;

	private PlayerCharacterLogic m_player;

	private BaseDamageable m_hqDamageable;

	private Action<CreatureCharacterLogic> m_onCreatureSelected;

	private bool m_enableAI;

	/// <summary>
	/// Entries are keyed by each spawned character's Damageable because the death event passes only
	/// that object, so OnCreatureDeath can remove an entry directly.
	/// </summary>
	private Dictionary<BaseDamageable, AICharacterLogic> m_character = new Dictionary<BaseDamageable, AICharacterLogic>();

	private HashSet<Entity> m_spawnedEntities = new HashSet<Entity>();

	private const float RAYCAST_DIST = 100f;

	private const float SPAWN_SPACING = 3f;

	/// <summary>
	/// SpawnCreature sets this so that the next SpawnAtPosition call returns without acting, which
	/// keeps a left release reported in that same frame from placing creatures.
	/// </summary>
	private bool m_spawnDebounce;

	private RedeployPodLogic m_pod;

	public PlayerCharacterLogic Player => m_player;

	protected override void OnAwake()
	{
		base.OnAwake();
		m_dpsDebugs = UnityEngine.Object.FindObjectsOfType<DpsDebug>(includeInactive: true);
		ObjectDatabase.Instance.GetObjectsList(AICharacterConfigs);
		ObjectDatabase.Instance.GetObjectsList(ActiveSkills);
		ObjectDatabase.Instance.GetObjectsList(PassiveSkills);
		// Each equipment config is fetched once and sorted into slot lists by the type of its
		// EquipmentConfig; a config matching none of these types lands in no list.
		ICollection<EquipmentItemConfig> objectsList = ObjectDatabase.Instance.GetObjectsList<EquipmentItemConfig>();
		WeaponItemConfigs = new List<EquipmentItemConfig>(objectsList.Where((EquipmentItemConfig config) => config.EquipmentConfig is BaseWeaponConfig));
		ArmorItemConfigs = new List<EquipmentItemConfig>(objectsList.Where((EquipmentItemConfig config) => config.EquipmentConfig is ArmorConfig));
		BackpackItemConfigs = new List<EquipmentItemConfig>(objectsList.Where((EquipmentItemConfig config) => config.EquipmentConfig is BackpackConfig));
		HelmetItemConfigs = new List<EquipmentItemConfig>(objectsList.Where((EquipmentItemConfig config) => config.EquipmentConfig is HelmetConfig));
		AccessoryItemConfigs = new List<EquipmentItemConfig>(objectsList.Where((EquipmentItemConfig config) => config.EquipmentConfig is AccessoryConfig));
		ArtifactItemConfigs = new List<EquipmentItemConfig>(objectsList.Where((EquipmentItemConfig config) => config.EquipmentConfig is ArtifactConfig));
		global::Oblelin.Engine.Events.EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
		m_hqDamageable = m_infiniteTarget.GetComponent<BaseDamageable>();
		// Prefills the pool with one pod for OnPlayerDeath to pop.
		BehaviourPool<RedeployPodLogic, RedeployPodPool>.Populate(SingletonScriptableObject<GameConfiguration>.Instance.RedeployPod, 1);
	}

	protected override void OnMonoDestroy()
	{
		base.OnMonoDestroy();
		global::Oblelin.Engine.Events.EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
		if (m_player != null)
		{
			m_player.Damageable.DeathEvent -= OnPlayerDeath;
		}
		foreach (BaseDamageable key in m_character.Keys)
		{
			key.DeathOfEvent -= OnCreatureDeath;
		}
		foreach (KeyValuePair<BaseDamageable, AICharacterLogic> item in m_character)
		{
			if (item.Value != null)
			{
				UnityEngine.Object.Destroy(item.Value.gameObject);
			}
		}
	}

	private void OnZoneLoaded(Zone zone)
	{
		// The handler is removed from the previous player first, so a zone reload neither leaves
		// it on an old object nor subscribes the same player twice.
		if (m_player != null)
		{
			m_player.Damageable.DeathEvent -= OnPlayerDeath;
		}
		m_player = Singleton<GameData>.Instance.Player.GetComponent<PlayerCharacterLogic>();
		m_player.Damageable.DeathEvent += OnPlayerDeath;
	}

	private void OnPlayerDeath()
	{
		// Every method that uses m_player relies on OnZoneLoaded having run at least once.
		RedeployPodLogic pod = BehaviourPool<RedeployPodLogic, RedeployPodPool>.Get(SingletonScriptableObject<GameConfiguration>.Instance.RedeployPod).Pop();
		pod.Redeploy(m_player);
		global::Oblelin.Engine.Events.EventBus.Dispatch(MissionEvent.SPAWN_REDEPLOY_POD);
	}

	private void Start()
	{
		m_mainCamera = Camera.main;
		m_spawnMask = LayerMask.GetMask("Default", "Terrain");
		m_enemyMask = LayerMask.GetMask("Enemy");
	}

	private void Update()
	{
		switch (m_mode)
		{
		case Mode.PositionSelection:
			// SpawnAtPosition starts again every frame in this mode, and its task is handed to
			// UnityDebugCatch instead of being awaited.
			global::Oblelin.Engine.TaskExtensions.UnityDebugCatch<Exception>(SpawnAtPosition());
			break;
		case Mode.CreatureSelection:
			SelectCreature();
			break;
		}
		// The timer advances only once GetDebugDamage has seen damage, and only ResetDebugDps sets
		// it back to zero.
		if (DpsDebugEnabled)
		{
			DpsDebugTimer += Time.deltaTime;
		}
	}

	public void SelectCreature()
	{
		// A hit counts only if it is on the Enemy layer within 100 units and carries
		// CreatureCharacterLogic. No button is checked and the mode stays on, so the callback
		// fires on every frame the cursor rests on such a creature.
		if (Physics.Raycast(m_mainCamera.ScreenPointToRay(InputManager.MousePosition), out var hitInfo, RAYCAST_DIST, m_enemyMask) && hitInfo.collider.GetComponent<CreatureCharacterLogic>())
		{
			m_onCreatureSelected?.Invoke(hitInfo.collider.GetComponent<CreatureCharacterLogic>());
		}
	}

	private async Task SpawnAtPosition()
	{
		if (m_spawnDebounce)
		{
			m_spawnDebounce = false;
			return;
		}
		Ray ray = m_mainCamera.ScreenPointToRay(InputManager.MousePosition);
		// A right release is the only way out of spawn mode; after a spawn the mode stays on, so
		// each further left release spawns another batch.
		if (UnityEngine.InputSystem.Mouse.current.rightButton.wasReleasedThisFrame)
		{
			m_mode = Mode.None;
			m_positionCircle.gameObject.SetActive(value: false);
			return;
		}
		// When the cursor hits neither Default nor Terrain, the marker stays where it was.
		if (!Physics.Raycast(ray, out var hitInfo, RAYCAST_DIST, m_spawnMask))
		{
			return;
		}
		Vector3 spawnPos = hitInfo.point;
		m_positionCircle.position = hitInfo.point;
		if (!UnityEngine.InputSystem.Mouse.current.leftButton.wasReleasedThisFrame)
		{
			return;
		}
		float spacing = SPAWN_SPACING;
		// Worked example for Count 5: gridSize is 2 and halfExtent is 3. Items 0 to 3 land at
		// (-1.5,-1.5), (-1.5,1.5), (1.5,-1.5) and (1.5,1.5) around the hit point, and item 4
		// starts a third row at (4.5,-1.5).
		int gridSize = Mathf.FloorToInt(Mathf.Sqrt(m_spawnOptions.Count));
		int row = 0;
		float halfExtent = gridSize * spacing * 0.5f;
		List<Task<BaseCharacterLogic>> spawnTasks = new List<Task<BaseCharacterLogic>>();
		for (int i = 0; i < m_spawnOptions.Count; i++)
		{
			Vector3 origin = spawnPos - new Vector3(halfExtent, 0f, halfExtent);
			Vector3 position = origin + new Vector3(row * spacing, 0f, i % gridSize * spacing);
			position += new Vector3(spacing * 0.5f, 0f, spacing * 0.5f);
			// The row advances after every gridSize items. Count 3 gives gridSize 1 and halfExtent
			// 1.5, so the three creatures form one line along x, 3 units apart, starting on the
			// hit point.
			if ((i + 1) % gridSize == 0)
			{
				row++;
			}
			// The callback reads m_spawnOptions when it runs, not when it is created, and casts
			// the character to AICharacterLogic, so the config must spawn one.
			Action<BaseCharacterLogic> action = delegate(BaseCharacterLogic character)
			{
				character.CharacterEntity.Set(new LevelComponent
				{
					Level = m_spawnOptions.Level
				});
				((AICharacterLogic)character).AutoEnableAI = m_spawnOptions.EnableAI;
				if (m_spawnOptions.Infinite && character is CreatureCharacterLogic creatureCharacterLogic)
				{
					creatureCharacterLogic.BehaviorManager.SetAIType(BehaviorAIType.DestroyTarget);
					creatureCharacterLogic.BehaviorManager.SetVariableValue("HQ", (SharedTransform)m_infiniteTarget);
				}
			};
			CharacterUtils.SpawnOption option = new CharacterUtils.SpawnOption
			{
				Position = position,
				Rotation = Quaternion.identity,
				CharacterClass = m_spawnOptions.CharacterClass
			};
			Task<BaseCharacterLogic> task = CharacterUtils.SpawnCharacter(m_spawnOptions.Config, option, action);
			spawnTasks.Add(task);
		}
		// Death handlers and tracking are added only after every spawn in the batch has finished;
		// with Count 0 there are no tasks and nothing is added.
		BaseCharacterLogic[] characters = await Task.WhenAll(spawnTasks);
		foreach (BaseCharacterLogic spawnedCharacter in characters)
		{
			spawnedCharacter.Damageable.DeathOfEvent += OnCreatureDeath;
			m_character.Add(spawnedCharacter.Damageable, (AICharacterLogic)spawnedCharacter);
		}
	}

	public void EnableAI(bool enable)
	{
		// This reaches only spawned characters that have not yet died, because OnCreatureDeath
		// removes entries.
		foreach (AICharacterLogic item in m_character.Values)
		{
			if (enable)
			{
				item.EnableAI();
			}
			else
			{
				item.DisableAI();
			}
		}
	}

	public void SpawnCreature(SpawnOptions spawnOption)
	{
		m_spawnDebounce = true;
		m_spawnOptions = spawnOption;
		m_mode = Mode.PositionSelection;
		m_positionCircle.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Any earlier callback is replaced, and the mode stays on until SpawnCreature switches it.
	/// </summary>
	public void ToggleCreatureSelectionMode(Action<CreatureCharacterLogic> onCreatureSelected)
	{
		m_mode = Mode.CreatureSelection;
		m_onCreatureSelected = onCreatureSelected;
	}

	public void SetInvulnerable(bool invulnerable)
	{
		if (invulnerable)
		{
			m_player.Damageable.AttachReceivingAffect(INVULNERABLE_AFFECT);
		}
		else
		{
			m_player.Damageable.DeattachReceivingAffect(INVULNERABLE_AFFECT);
		}
	}

	public void ResetHealth()
	{
		// Health is restored to the current maximum from HealthLogic; affects such as
		// invulnerability are left alone.
		m_player.Damageable.Health = m_player.Damageable.HealthLogic.MaxValue;
	}

	public void ResetHQHealth()
	{
		m_hqDamageable.Health = m_hqDamageable.HealthLogic.MaxValue;
	}

	private void OnCreatureDeath(global::Oblelin.Game.AI.BaseDamageable damageable)
	{
		m_character.Remove(damageable);
	}

	public void ChangeEquipment(EquipmentItemConfig config, EquipmentSlot slot, int level)
	{
		// The new stack holds one item at the requested level and goes into the given slot, so no
		// item is taken from an inventory.
		global::Oblelin.Game.Item.ItemStackInstance equipment = new global::Oblelin.Game.Item.ItemStackInstance(config, 1, level);
		Singleton<global::Oblelin.Game.Equipment.EquipmentAssignSystem>.Instance.GiveEquipmentTo(equipment, m_player.CharacterEntity, slot);
	}

	public void ChangePrimaryWeapon(EquipmentItemConfig weaponItemConfig, int level)
	{
		m_player.ReplaceWeapon(weaponItemConfig, EquipmentSlot.PrimaryWeapon, level);
	}

	public void ChangeSecondaryWeapon(EquipmentItemConfig weaponItemConfig, int level)
	{
		m_player.ReplaceWeapon(weaponItemConfig, EquipmentSlot.SecondaryWeapon, level);
	}

	public void ChangePassiveSkill(BasePassiveSkillConfig config)
	{
		DynamicBuffer<PassiveSkillBufferData> skillBuffer = m_player.CharacterEntity.GetDynamicBuffer<PassiveSkillBufferData>();
		// Works as a toggle: an existing entry for this config is removed, and otherwise one is
		// appended; both paths end by reloading skills and updating stats.
		for (int i = 0; i < skillBuffer.Length; i++)
		{
			PassiveSkillBufferData passiveSkillBufferData = skillBuffer[i];
			if (passiveSkillBufferData.ConfigID == config.Id)
			{
				int hashCode = passiveSkillBufferData.ConfigID.GetHashCode();
				// A matching entry counts only if PassiveSkillLogic holds its hash; if it does
				// not, the search goes on and the config is appended again.
				if (m_player.PassiveSkillLogic.Contains(hashCode))
				{
					skillBuffer.RemoveAt(i);
					m_player.ReloadSkills();
					m_player.UpdateStats();
					return;
				}
			}
		}
		skillBuffer.Add(new PassiveSkillBufferData
		{
			ConfigID = config.Id,
			Index = skillBuffer.Length
		});
		m_player.ReloadSkills();
		m_player.UpdateStats();
	}

	public void ChangeActiveSkill(int index, BaseActiveSkillConfig config)
	{
		DynamicBuffer<ActiveSkillBufferData> skillBuffer = m_player.CharacterEntity.GetDynamicBuffer<ActiveSkillBufferData>();
		// The runtime skill at index is removed first, so the reload rebuilds that slot from the
		// buffer.
		if (m_player.ActiveSkillLogic.TryGet(index, out var _, out var _))
		{
			m_player.ActiveSkillLogic.RemoveAt(index);
		}
		// The index must already exist in the buffer, because the slot is overwritten, not
		// appended. Picking the config already in the slot clears it to ConfigId.Empty.
		if (skillBuffer[index].ConfigID == config.Id)
		{
			skillBuffer[index] = new ActiveSkillBufferData
			{
				ConfigID = Oblelin.Engine.Database.ConfigId.Empty
			};
		}
		else
		{
			skillBuffer[index] = new ActiveSkillBufferData
			{
				ConfigID = config.Id
			};
		}
		m_player.ReloadSkills();
		m_player.UpdateStats();
	}

	public void SetTimeOfDay(bool day)
	{
		// Exactly one of the two lighting volumes stays active.
		m_dayVolume.SetActive(day);
		m_nightVolume.SetActive(!day);
	}

	public float GetDebugDamage()
	{
		float totalDamage = 0f;
		for (int i = 0; i < m_dpsDebugs.Length; i++)
		{
			DpsDebug dpsDebug = m_dpsDebugs[i];
			totalDamage += dpsDebug.Damage;
		}
		// This equals DpsDebugEnabled || totalDamage > 0: the first poll that sees damage turns it
		// on, and only ResetDebugDps turns it off.
		DpsDebugEnabled = (!DpsDebugEnabled && totalDamage > 0f) || DpsDebugEnabled;
		return totalDamage;
	}

	public void ResetDebugDps()
	{
		for (int i = 0; i < m_dpsDebugs.Length; i++)
		{
			m_dpsDebugs[i].ResetData();
		}
		DpsDebugEnabled = false;
		DpsDebugTimer = 0f;
	}
}
