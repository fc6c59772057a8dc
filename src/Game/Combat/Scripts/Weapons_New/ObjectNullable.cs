/*
 * Serializable wrapper around a Unity object reference that answers IsNull and IsValid, also
 * through an implicit bool, caching the result of its first null test.
 */
using System;
using Object = UnityEngine.Object;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class ObjectNullable<T> where T : Object
	{
		public T Value => m_value;
		public bool IsNull
		{
			get
			{
				CheckValue();
				return m_isNull;
			}
		}

		public bool IsValid => !IsNull;

		[UnityEngine.SerializeField]
		private T m_value;

		private bool m_isChecked;
		private bool m_isNull;

		private void CheckValue()
		{
			// Once checked, the cached answer is returned, so assigning or destroying the object
			// afterwards does not change IsNull for this instance.
			if (m_isChecked)
				return;

			m_isNull = !ValidateValue();
			m_isChecked = true;
		}

		private bool ValidateValue()
		{
			// Unity's overloaded != also treats destroyed objects as null.
			return m_value != null;
		}

		public static implicit operator T(ObjectNullable<T> obj)
		{
			return obj.Value;
		}

		public static implicit operator bool(ObjectNullable<T> obj)
		{
			return obj.IsValid;
		}
	}
}
