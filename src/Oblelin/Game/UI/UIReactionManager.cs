/*
 * Shows short-lived reaction popups. Each stamina Cost event, except while the world map UI is
 * current, shows the spent amount in a pooled APCostReactionEntry, reusing the one already on
 * screen. Shown entries sit in m_currentShowing with a countdown. Update moves expired ones to
 * m_currentHiding, calls Hide until they stop showing, then returns them to UIPool. Mastery
 * level-up listeners are attached to the player entity each time a player is created.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Character;
using Oblelin.Game.UI.WorldMap;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Unity.Entities;
using UnityEngine;
namespace Oblelin.Game.UI
{
	public partial class UIReactionManager : MonoBehaviour
	{
		[SerializeField]
		private Transform m_container;

		[SerializeField]
		private APCostReactionEntry m_apCostReactionEntryPrefab;

		[SerializeField]
		private MasteryReactionEntry m_masteryReactionEntryPrefab;

		/// <summary>
		/// The single AP cost entry. It is reused while still showing, so rapid costs update one
		/// popup instead of stacking.
		/// </summary>
		private UIWidget m_apCostReaction;

		private MasteryReactionEntry m_masteryReaction;

		private CancellationTokenSource m_masteryDelayTokenSource = new CancellationTokenSource();

		/// <summary>
		/// When set, ShowMasteryReaction waits until no modal window has focus. OnDisable clears
		/// it.
		/// </summary>
		private bool m_masteryReactionDelayed;

		private Entity m_playerEntity;

		/// <summary>
		/// Entries counting down their display time. ReactionShowingPack is a struct, so changes
		/// must be written back into the list.
		/// </summary>
		private List<UIReactionManager.ReactionShowingPack> m_currentShowing = new List<UIReactionManager.ReactionShowingPack>(32);

		/// <summary>
		/// Entries whose time ran out. They are kept here until they finish hiding and can return
		/// to the pool.
		/// </summary>
		private List<UIWidget> m_currentHiding = new List<UIWidget>(32);

		/// <summary>
		/// AP cost reactions are skipped while the world map UI is current.
		/// </summary>
		private bool ShouldShow
		{
			get
			{
				return !UIManager.IsCurrent<WorldMapUI>();
			}
		}

		private async Task ShowMasteryReaction(CancellationToken cancellationToken)
		{
			// Passes at once when not delayed. Otherwise it waits until no modal window has focus,
			// then shows and hides the mastery entry in order with the same token.
			await UITaskUtils.WaitUntil(() => !this.m_masteryReactionDelayed || ModalWindowContainer.CurrentFocusWindow == null, cancellationToken);
			await this.m_masteryReaction.Show(cancellationToken);
			await this.m_masteryReaction.Hide(cancellationToken);
		}

		private void OnWeaponMasteryLevelUp((Entity playerEntity, WeaponType weaponType, int level) args)
		{
			// Mastery data is looked up for GameData's player entity, not the entity carried in
			// the event.
			MasteryUIData masteryUIData = MasteryDataHelper.GetMasteryUIData(Singleton<GameData>.Instance.PlayerEntity, args.weaponType);
			this.AddMasteryReaction<WeaponType>(masteryUIData.Info, args.level, args.weaponType);
		}

		private void OnNonCombatMasteryLevelUp((Entity playerEntity, NonCombatMasteryType nonCombatMasteryType, int level) args)
		{
			MasteryUIData masteryUIData = MasteryDataHelper.GetMasteryUIData(Singleton<GameData>.Instance.PlayerEntity, args.nonCombatMasteryType);
			this.AddMasteryReaction<NonCombatMasteryType>(masteryUIData.Info, args.level, args.nonCombatMasteryType);
		}

		private void OnActionPointChanged(ActionPointEvent.EventData eventData)
		{
			if (eventData.EventDataType != ActionPointEvent.EventType.Cost || !this.ShouldShow)
			{
				return;
			}
			APCostReactionEntry apcostReactionEntry;
			// A new pooled entry is taken when none exists or the last one stopped showing. The
			// old one is left for Update to hide and store.
			if (this.m_apCostReaction == null || !this.m_apCostReaction.IsShowing)
			{
				apcostReactionEntry = MonoSingleton<UIPool>.Instance.Get<APCostReactionEntry>(this.m_apCostReactionEntryPrefab, this.m_container);
				this.m_apCostReaction = apcostReactionEntry;
			}
			else
			{
				// Pulling the showing entry out of both lists keeps Update from expiring or
				// storing it, so it restarts with a fresh timer.
				for (int i = 0; i < this.m_currentShowing.Count; i++)
				{
					if (this.m_currentShowing[i].ReactionUI == this.m_apCostReaction)
					{
						this.m_currentShowing.RemoveAt(i);
						break;
					}
				}
				int j = 0;
				while (j < this.m_currentHiding.Count)
				{
					if (this.m_currentHiding[j] == this.m_apCostReaction)
					{
						this.m_currentHiding.RemoveAt(j);
						break;
					}
					else
					{
						j++;
					}
				}
				apcostReactionEntry = (APCostReactionEntry)this.m_apCostReaction;
			}
			// The amount spent: 10 before and 7 after gives 3.
			uint data = eventData.PrevStamina - eventData.CurrentStamina;
			apcostReactionEntry.Setup(data);
			// Hiding instantly first makes Show start from the hidden state.
			apcostReactionEntry.HideInstant();
			apcostReactionEntry.Show(default(CancellationToken));
			this.m_currentShowing.Add(new UIReactionManager.ReactionShowingPack(apcostReactionEntry, apcostReactionEntry.DisplayDuration));
		}

		private void Update()
		{
			float deltaTime = Time.deltaTime;
			int i = 0;
			while (i < this.m_currentShowing.Count)
			{
				UIReactionManager.ReactionShowingPack reactionShowingPack = this.m_currentShowing[i];
				if (!reactionShowingPack.ReactionUI.IsShowing)
				{
					i++;
				}
				else
				{
					// The countdown runs only while the widget reports showing. A 0.5 s entry at
					// 0.2 s per frame reads 0.3, then 0.1, then -0.1, and moves to hiding on the
					// third frame.
					reactionShowingPack.ShowingLeftTime -= deltaTime;
					if (reactionShowingPack.ShowingLeftTime < 0f)
					{
						this.m_currentShowing.RemoveAt(i);
						this.m_currentHiding.Add(reactionShowingPack.ReactionUI);
					}
					else
					{
						this.m_currentShowing[i] = reactionShowingPack;
						i++;
					}
				}
			}
			int j = 0;
			while (j < this.m_currentHiding.Count)
			{
				// Hide is called each frame while the widget still reports showing. Once it stops
				// showing and its GameObject is inactive, it goes back to UIPool and leaves the
				// list without advancing j.
				if (this.m_currentHiding[j].IsShowing)
				{
					this.m_currentHiding[j].Hide(default(CancellationToken));
				}
				else if (!this.m_currentHiding[j].gameObject.activeSelf)
				{
					MonoSingleton<UIPool>.Instance.Store(this.m_currentHiding[j], true);
					this.m_currentHiding.RemoveAt(j);
					continue;
				}
				j++;
			}
		}

		private void OnEnable()
		{
			EventBus.AddListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, new System.Action<ActionPointEvent.EventData>(this.OnActionPointChanged));
			EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, new System.Action(this.OnPlayerCreated));
		}

		private void OnPlayerCreated()
		{
			// Listeners on the previous player entity are removed before m_playerEntity is
			// replaced, so no handlers stay attached to the old entity.
			EventBus.WithContext(this.m_playerEntity).RemoveListener<ValueTuple<Entity, WeaponType, int>>(MasteryEvents.WEAPON_MASTERY_LEVEL_UP, new Action<ValueTuple<Entity, WeaponType, int>>(this.OnWeaponMasteryLevelUp));
			EventBus.WithContext(this.m_playerEntity).RemoveListener<ValueTuple<Entity, NonCombatMasteryType, int>>(MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP, new Action<ValueTuple<Entity, NonCombatMasteryType, int>>(this.OnNonCombatMasteryLevelUp));
			this.m_playerEntity = Singleton<GameData>.Instance.PlayerEntity;
			EventBus.WithContext(this.m_playerEntity).AddListener<ValueTuple<Entity, WeaponType, int>>(MasteryEvents.WEAPON_MASTERY_LEVEL_UP, new Action<ValueTuple<Entity, WeaponType, int>>(this.OnWeaponMasteryLevelUp));
			EventBus.WithContext(this.m_playerEntity).AddListener<ValueTuple<Entity, NonCombatMasteryType, int>>(MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP, new Action<ValueTuple<Entity, NonCombatMasteryType, int>>(this.OnNonCombatMasteryLevelUp));
		}

		private void OnDisable()
		{
			// Clearing the delay lets any pending mastery wait pass without needing modal focus to
			// end.
			this.m_masteryReactionDelayed = false;
			EventBus.RemoveListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, new System.Action<ActionPointEvent.EventData>(this.OnActionPointChanged));
			EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, new System.Action(this.OnPlayerCreated));
			EventBus.WithContext(this.m_playerEntity).RemoveListener<ValueTuple<Entity, WeaponType, int>>(MasteryEvents.WEAPON_MASTERY_LEVEL_UP, new Action<ValueTuple<Entity, WeaponType, int>>(this.OnWeaponMasteryLevelUp));
			EventBus.WithContext(this.m_playerEntity).RemoveListener<ValueTuple<Entity, NonCombatMasteryType, int>>(MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP, new Action<ValueTuple<Entity, NonCombatMasteryType, int>>(this.OnNonCombatMasteryLevelUp));
		}

		private struct ReactionShowingPack
		{
			internal ReactionShowingPack(UIWidget reactionUI, float leftTime)
			{
				this.ReactionUI = reactionUI;
				this.ShowingLeftTime = leftTime;
			}

			internal float ShowingLeftTime;

			internal readonly UIWidget ReactionUI;
		}
	}
}
