/*
 * Declares a config asset type, created from the Gear asset menu, that adds nothing to
 * BaseEquipmentConfig.
 */
using UnityEngine;
using Game.Combat.Scripts.Equipment.Base;

namespace Game.Combat.Scripts.Artifact.Base {
	[CreateAssetMenu(fileName = nameof(ArtifactConfig), menuName = "Gear/" + nameof(ArtifactConfig))]
	public class ArtifactConfig : BaseEquipmentConfig {
	}
}
