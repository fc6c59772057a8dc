/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Oblelin.Game.Grass
{
	public class GeneratedGrassPatch : MonoBehaviour
	{
		
	}
}
