using Oblelin.Game.EntityLowPrio;
using Oblelin.Game.StaticTransformsSystem;
using UnityEngine;

namespace Oblelin.Game.Grass
{
	/// <summary>
	/// Holds no state or behaviour.
	/// </summary>
	public class GeneratedGrassPatch : MonoBehaviour
	{
		
	}
}
