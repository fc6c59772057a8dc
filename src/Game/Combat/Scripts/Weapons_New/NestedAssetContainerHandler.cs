/*
 * Declares an empty serializable class with no fields or behaviour.
 */
using System;
using Object = UnityEngine.Object;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class NestedAssetContainerHandler
	{
	}
}
