using UnityEngine;

namespace Oblelin.Game.BaseCamp;

/// <summary>
/// The scan effect shown while base planning is open; BasePlanningGameState instantiates it once
/// from BasePlanningConfig.PeaScanVFX.
/// </summary>
public class PeaScanControl : MonoBehaviour
{
}
