/*
 * Defines a Go To Position objective: the config names a target trigger by UniqueId, the data
 * object creates the logic, and the logic subscribes to that trigger in Setup. When a collider
 * tagged Player enters, the logic plays the reach sound on each marker, reports the target id and
 * completes the objective. Destroy removes the subscription.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Assets;

namespace Oblelin.Game.Combat.Missions
{
	[MissionObjectiveNode("Go To Position")]
	public class GoToPositionMissionObjectiveConfig : MissionObjectiveConfig
	{
		[SerializeField, Reference] private UniqueId m_target;
		public UniqueId TargetId => m_target;
		/// <summary>
		/// Null when the id does not resolve to a TriggerCallback component.
		/// </summary>
		public TriggerCallback Target => m_target.TryGetMonoComponent(out TriggerCallback callback) ? callback : null;
		
		public override MissionObjectiveData CreateMissionObjectiveData()
		{
			return new GoToPositionMissionObjectiveData();
		}
		
		public override IEnumerable<AssetRef<GameObject>> Addressables => Enumerable.Empty<AssetRef<GameObject>>();
	}
	
	public class GoToPositionMissionObjectiveData : MissionObjectiveData
	{
		public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
		{
			return new GoToPositionObjectiveLogic(this, configNode);
		}
	}
	
	public class GoToPositionObjectiveLogic : MissionObjectiveLogic
	{
		private Transform m_player;
		private GoToPositionMissionObjectiveData m_data;
		private GoToPositionMissionObjectiveConfig m_config;
		private Transform m_target;
		private TriggerCallback m_triggerCallback;

		public override MissionObjectiveData MissionObjectiveData => m_data;

		public GoToPositionObjectiveLogic(GoToPositionMissionObjectiveData objectiveData,
			MissionObjectivesGraph.Node configNode)
			: base(objectiveData, configNode)
		{
			m_data = objectiveData;
			m_config = (GoToPositionMissionObjectiveConfig) configNode.Value;
		}

		public override void Setup(MissionData missionData)
		{
			base.Setup(missionData);
			m_player = Singleton<GameData>.Instance.Player.transform;
			m_data.TargetIds.Add(m_config.TargetId);
			m_triggerCallback = m_config.Target;
			m_triggerCallback.OnEnter += OnEnter;
		}

		public override bool Update()
		{
			// Passes the base result through; the objective finishes through OnEnter instead.
			if (!base.Update()) return false;
			return true;
		}
		
		private void OnEnter(Collider collider)
		{
			if (collider.tag == "Player")
			{
				PlayReachPositionSound();
				UpdateObjective(m_config.TargetId);
				CompleteMissionObjective(MissionObjectiveStatus.Completed);
			}
		}
		
		private void PlayReachPositionSound()
		{
			// Destroyed markers compare equal to null under Unity's object rules and are skipped.
			foreach (KeyValuePair<UniqueId, GameObject> entry in m_missionMarkers)
			{
				GameObject marker = entry.Value;
				if (marker != null)
				{
					PlayReachPositionSoundOnMarker(marker);
				}
			}
		}

		private void PlayReachPositionSoundOnMarker(GameObject marker)
		{
			// Markers with an x scale of zero or less get no sound.
			if (marker.transform.localScale.x > 0)
			{
				QuestSystemConfiguration.Instance.GoToPosReachSfx.Post(marker);
			}
		}

		public override void Destroy()
		{
			m_triggerCallback.OnEnter -= OnEnter;
		}
	}
}
