/*
 * Spawns, fades and positions one InteractableObjectHUDItemUI per interactable near the player.
 * Each LateUpdate collects the colliders within m_distanceThreshold of the player and adds a
 * pooled item for any new interactable. It then drops items whose colliders have all left the
 * sphere, and fades and places every remaining item. Event-bus listeners, added in OnEnable and
 * removed in OnDisable, forward deregistration, view-state and hover changes to the matching item
 * and drive the separate NPC hover panel.
 */
using DG;
using DG.Tweening;

using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Interactions;
using UnityEngine;
using System.Collections.Generic;

namespace Oblelin.Game.UI.Interaction.Interaction
{
	/// <summary>
	/// Makes LateUpdate run after that of scripts with lower execution order, such as the default
	/// 0, so items are placed using positions those scripts set in the same frame.
	/// </summary>
	[DefaultExecutionOrder(1000)]
	public class InteractableObjectHUDUI : UIWidget
	{
		[SerializeField]
		InteractableObjectHUDItemUI m_prefab;

		[SerializeField]
		LayerMask m_interactableLayer;

		[Range(0, 200f), SerializeField]
		float m_distanceThreshold;

		[SerializeField]
		Ease m_distanceFadeEase = Ease.Linear;

		[SerializeField]
		RectTransform m_indicatorTransform;
		[SerializeField]
		RectTransform m_infoPopupTransform;
		[SerializeField]
		NPCHoverInfo m_npcHoverInfo;
		[SerializeField]
		Vector3 m_npcHoverInfoOffset;
		/// <summary>
		/// One item per interactable. Only AddInteractableObject and RemoveInteractableObject write
		/// to it, apart from the Clear in OnDisable.
		/// </summary>
		Dictionary<InteractableObject, InteractableObjectHUDItemUI> m_instances = new Dictionary<InteractableObject, InteractableObjectHUDItemUI>();

		/// <summary>
		/// Holds the colliders already examined, so GetComponent runs once per collider while the
		/// collider stays here; m_inRange is rebuilt every frame from the overlap.
		/// </summary>
		HashSet<Collider> m_built = new HashSet<Collider>();
		HashSet<Collider> m_inRange = new HashSet<Collider>();

		/// <summary>
		/// Pairs each tracked collider with its interactable. An interactable with several
		/// colliders has several pairs, and its item lives while any of those colliders is in
		/// range.
		/// </summary>
		List<(Collider c, InteractableObject i)> m_colliderInteractables = new List<(Collider c, InteractableObject i)>();
		/// <summary>
		/// Overlap buffer reused every frame; Physics.OverlapSphereNonAlloc reports at most 512
		/// colliders, and any beyond that are left out for that frame.
		/// </summary>
		Collider[] m_overlapResult = new Collider[512];

		private void OnEnable()
		{
			EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_DEREGISTERED, OnInteractableDeregistered);
			EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_VIEW_STATE_CHANGED, OnInteractableViewStateChanged);
			EventBus.AddListener<InteractableObject>(InteractionEvents.SHOW_INTERACTABLE_TOOLTIP, ShowInteractableTooltip);
			EventBus.AddListener<InteractableObject>(InteractionEvents.HIDE_INTERACTABLE_TOOLTIP, HideInteractableTooltip);

			EventBus.AddListener<BaseNpcLogic>(VisitorEvents.ON_NPC_HOVER_ENTER, OnHoverNPCEnter);
			EventBus.AddListener<BaseNpcLogic>(VisitorEvents.ON_NPC_HOVER_EXIT, OnHoverNPCExit);

			m_npcHoverInfo.HideInstant();
		}

		private void OnDisable()
		{
			// Returns every item to the pool and clears all tracking, so after re-enabling,
			// LateUpdate rebuilds the items from scratch.
			foreach (var instance in m_instances.Values)
				MonoSingleton<UIPool>.Instance.Store(instance, true);


			m_inRange.Clear();
			m_colliderInteractables.Clear();
			m_built.Clear();

			m_instances.Clear();
			EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_DEREGISTERED, OnInteractableDeregistered);
			EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACTABLE_VIEW_STATE_CHANGED, OnInteractableViewStateChanged);
			EventBus.RemoveListener<InteractableObject>(InteractionEvents.SHOW_INTERACTABLE_TOOLTIP, ShowInteractableTooltip);
			EventBus.RemoveListener<InteractableObject>(InteractionEvents.HIDE_INTERACTABLE_TOOLTIP, HideInteractableTooltip);

			EventBus.RemoveListener<BaseNpcLogic>(VisitorEvents.ON_NPC_HOVER_ENTER, OnHoverNPCEnter);
			EventBus.RemoveListener<BaseNpcLogic>(VisitorEvents.ON_NPC_HOVER_EXIT, OnHoverNPCExit);

			m_npcHoverInfo.HideInstant();
		}

		private void OnInteractableDeregistered(InteractableObject interactableObject)
		{
			RemoveInteractableObject(interactableObject);
		}
		private void OnInteractableViewStateChanged(InteractableObject interactableObject)
		{
			if (m_instances.TryGetValue(interactableObject, out var instance))
			{
				instance.OnViewStateChanged(interactableObject.ViewState);
			}
		}
		/// <summary>
		/// Each object may be added only once, since Dictionary.Add throws on a duplicate key;
		/// LateUpdate checks m_instances before adding.
		/// </summary>
		private InteractableObjectHUDItemUI AddInteractableObject(InteractableObject interactableObject)
		{
			// Setup and store local instance.
			var instance = MonoSingleton<UIPool>.Instance.Get(m_prefab, m_indicatorTransform);
			{
				instance.Setup(interactableObject, m_infoPopupTransform);
				instance.SetAlpha(1);
			}
			m_instances.Add(interactableObject, instance);

			// Starting position only; LateUpdate places the item from UIPosition every frame.
			instance.transform.position = interactableObject.transform.position;

			return instance;
		}
		private void RemoveInteractableObject(InteractableObject interactableObject)
		{
			// Unknown objects are ignored, so an interactable that was deregistered by event and
			// later leaves range is not stored twice.
			if (m_instances.TryGetValue(interactableObject, out var instance))
			{
				MonoSingleton<UIPool>.Instance.Store(instance);
				m_instances.Remove(interactableObject);
			}
		}

		private void LateUpdate()
		{
			// Without a player there is no reference point, so the items stay as they were this
			// frame.
			if (!Singleton<GameData>.Instance.TryGetPlayer(out var player))
				return;

			var interactables = global::Game.General.Scripts.New_Interactions.InteractableObjectContainer.InteractableObjects;
			var playerPosition = player.transform.position;
			var mainCamera = Camera.main;

			var overlapped = Physics.OverlapSphereNonAlloc(playerPosition,
				m_distanceThreshold,
				m_overlapResult, (int)m_interactableLayer);

			m_inRange.Clear();
			for (int i = 0; i < overlapped; i++)
			{
				// Colliders already in m_built were handled on an earlier frame, so only new ones
				// are looked up; every overlapped collider still goes into m_inRange.
				if (m_overlapResult[i] != null && !m_built.Contains(m_overlapResult[i]))
				{
					var interactable = m_overlapResult[i].GetComponent<InteractableObject>();
					if (interactable)
					{
						// Two colliders of the same interactable share one item, and the second
						// one only adds another pair.
						if (!m_instances.ContainsKey(interactable))
							AddInteractableObject(interactable);
						m_colliderInteractables.Add((m_overlapResult[i], interactable));
					}

					m_built.Add(m_overlapResult[i]);
				}

				m_inRange.Add(m_overlapResult[i]);
			}


			{
				// For each pair whose collider left the sphere, the item is removed only if no
				// other pair of the same interactable is still in range. The collider also leaves
				// m_built, so it is looked up again if it returns. RemoveAt shifts later pairs
				// left, hence the step back of i and removeCount. For example, with pairs (A,X)
				// and (B,X) and only B in range, (A,X) is dropped and X keeps its item.
				var removeCount = m_colliderInteractables.Count;
				for (int i = 0; i < removeCount; i++)
				{
					var removeTarget = m_colliderInteractables[i];
					if (!m_inRange.Contains(removeTarget.c))
					{
						if (!m_colliderInteractables.Exists(p => p.i == removeTarget.i && m_inRange.Contains(p.c)))
							RemoveInteractableObject(removeTarget.i);
						m_colliderInteractables.RemoveAt(i);
						m_built.Remove(removeTarget.c);

						i--;
						removeCount--;
					}
				}
			}
			// With duration 1 the ease maps distance progress to fade. With Ease.Linear, a
			// threshold of 20 and a distance of 5 give progress 0.25 and alpha 0.75.
			var easeFunction = DG.Tweening.Core.Easing.EaseManager.ToEaseFunction(m_distanceFadeEase);

			foreach (var instancePair in m_instances)
			{
				var interactableObject = instancePair.Key;
				var instance = instancePair.Value;

				// 거리에 따른 알파 처리
				float alpha = 1;

				// Console markers skip the distance fade and pass 1, leaving SetAlpha to hide them
				// while they are not interactable.
				if (interactableObject.InteractionType != InteractionType.Console)
				{
					var distance = Vector3.Distance(playerPosition, interactableObject.transform.position);
					var progress = distance / m_distanceThreshold;

					alpha = 1 - easeFunction(progress, 1, 1, 1);
				}
				instance.SetAlpha(alpha);
				// Executable flags are refreshed every frame, not only on view-state events.
				instance.RefreshExecutableState();

				// 거리 위치 처리
				UIUtility.SetUIElementPositionByWorldObject(instance.transform as RectTransform, mainCamera, interactableObject.UIPosition);
			}

		}
		private void ShowInteractableTooltip(InteractableObject interactableObject)
		{
			// Hover events only reach objects that currently have an item; events for other
			// objects are ignored.
			if (m_instances.TryGetValue(interactableObject, out var instance))
			{
				instance.SetHover(true);
			}
		}
		private void HideInteractableTooltip(InteractableObject interactableObject)
		{
			if (m_instances.TryGetValue(interactableObject, out var instance))
			{
				instance.SetHover(false);
			}
		}

		void OnHoverNPCEnter(BaseNpcLogic entity)
		{
			// Sets up and anchors the panel at the NPC's transform plus m_npcHoverInfoOffset on
			// every enter, so the NPC hovered most recently replaces any earlier one.
			m_npcHoverInfo.Setup(entity.CharacterEntity);

			UIPosition.SetWorld(m_npcHoverInfo.gameObject, entity.transform, m_npcHoverInfoOffset);
			m_npcHoverInfo.Show();
		}

		void OnHoverNPCExit(BaseNpcLogic entity)
		{
			// Exit hides the panel only while it still shows this NPC's entity, so a late exit
			// from an earlier NPC cannot hide a newer one.
			if (m_npcHoverInfo.Entity == entity.CharacterEntity)
			{
				m_npcHoverInfo.Hide();
			}
		}
	}
}
