/*
 * Abstract ScriptableObject base that hooks Unity's serialization callbacks with empty virtual
 * methods, so subclasses override only the one they need.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
	public abstract class NestedScriptableObjectContainer : ScriptableObject, ISerializationCallbackReceiver
	{
		public virtual void OnAfterDeserialize()
		{
		}

		public virtual void OnBeforeSerialize()
		{
		}
	}
}
