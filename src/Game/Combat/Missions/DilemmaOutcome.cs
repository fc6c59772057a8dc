/*
 * Serializable dilemma result: a localized title and text, plus an outcome config that is
 * serialized through Odin.
 */
using I2.Loc;
using UnityEngine;
using Sirenix.Serialization;

namespace Game.Combat.Missions
{
	[System.Serializable]
	public struct DilemmaOutcome
	{
		[SerializeField]
		public LocalizedString Title;

		public LocalizedString Text;

		[OdinSerialize]
		public DilemmaOutcomeConfig Outcome;
	}
}
