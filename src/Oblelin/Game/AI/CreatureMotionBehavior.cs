/*
 * Animator state behaviour that picks a motion setting from the creature's current animation
 * speed. It plays that setting's sound event and effect while the state runs. The setting is
 * chosen on state entry and re-chosen whenever the speed changes; it is swapped only when the
 * motion type differs, and the old one is stopped first. Looping settings repost their event each
 * time the state's normalized time passes a whole number. Creature must be assigned before the
 * state is entered.
 */
using AK.Wwise;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class CreatureMotionBehavior : StateMachineBehaviour
	{
		[System.Serializable]
		public struct CreatureMotionSetting
		{
			public bool HasEvent;
			public AK.Wwise.Event Event;
			public bool HasVFX;
			/// <summary>
			/// Lower speed bound for this entry. The list must be sorted by ascending threshold,
			/// and the first entry's threshold is never read.
			/// </summary>
			public float SpeedTreshold;
			public CreatureMotionType MotionType;
			public bool Loop;
			public bool StopOnEnd;
		}

		public CreatureCharacterLogic Creature { get; set; }

		[SerializeField] private List<CreatureMotionSetting> m_motionSettings;

		private CreatureMotionSetting m_current;
		private int m_loopCount;
		private float m_speed;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_loopCount = 0;

			m_current = SampleMotionType();
			Play( m_current );
		}

		private void Stop( CreatureMotionSetting motionSetting )
		{
			if ( motionSetting.HasEvent && motionSetting.StopOnEnd )
				motionSetting.Event.Stop( Creature.gameObject );
			if ( motionSetting.HasVFX )
				Creature.OnStateExit(motionSetting.MotionType);
		}

		private void Play( CreatureMotionSetting motionSetting )
		{
			if ( motionSetting.HasEvent )
				motionSetting.Event.Post( Creature.gameObject );
			if ( motionSetting.HasVFX )
				Creature.OnStateEnter(motionSetting.MotionType);
		}

		public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateMove( animator, stateInfo, layerIndex );

			float newSpeed = Creature.MovementLogic.AnimationLogic.Speed;
			if ( m_speed != newSpeed )
			{
				var newMotion = SampleMotionType();
				if ( newMotion.MotionType != m_current.MotionType )
				{
					Stop( m_current );

					m_current = newMotion;
					Play( m_current );
					// Resyncs the counter to the current cycle so that the loop check below does
					// not repost the new event at once.
					m_loopCount = Mathf.FloorToInt(stateInfo.normalizedTime);
				}
			}

			if ( m_current.HasEvent && m_current.Loop )
			{
				// A normalizedTime of 2.3 gives loop 2; the event reposts when the time crosses 3.
				int loop = Mathf.FloorToInt( stateInfo.normalizedTime );
				if ( m_loopCount != loop )
				{
					m_current.Event.Post( Creature.gameObject );
					m_loopCount = loop;
				}
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit( animator, stateInfo, layerIndex );

			Stop( m_current );
		}

		private CreatureMotionSetting SampleMotionType()
		{
			// Storing the speed here is what lets OnStateMove detect the next change.
			m_speed = Creature.MovementLogic.AnimationLogic.Speed; 
			// Thresholds 0, 2 and 5 with speed 3: 3 < 2 fails and 3 < 5 returns the second entry.
			// Speed 6 returns the last entry. An empty list throws.
			for ( int i = 0; i < m_motionSettings.Count - 1; i++ )
			{
				if ( m_speed < m_motionSettings[i + 1].SpeedTreshold )
					return m_motionSettings[i];
			}
			return m_motionSettings[m_motionSettings.Count-1];
		}
	}
}
