/*
 * Wraps animator bool and trigger parameter names so callers can pass a cached
 * Animator.StringToHash value wherever an int parameter id is expected. Only the name is
 * serialized. The hash is rebuilt in OnAfterDeserialize after Unity loads the value, or set at
 * once when a string is implicitly converted.
 */
using UnityEngine;

namespace Oblelin.Engine
{
	[System.Serializable]
	public struct AnimatorBoolParameter : ISerializationCallbackReceiver
	{
		[HideInInspector] public int FlagId;

		[SerializeField]
		private string m_boolName;

		/// <summary>
		/// Not serialized, so it is 0 in a default value until a string conversion or
		/// deserialization fills it.
		/// </summary>
		private int m_hash;
		
		public int ParameterHash => m_hash;
		public string BoolName => m_boolName;

		public void OnAfterDeserialize()
		{
			m_hash = Animator.StringToHash(m_boolName);
		}

		public void OnBeforeSerialize()
		{
		}

		public static implicit operator AnimatorBoolParameter(string boolName)
		{
			return new AnimatorBoolParameter() {m_boolName = boolName, m_hash = Animator.StringToHash(boolName)};
		}

		public static implicit operator int(AnimatorBoolParameter parameter)
		{
			return parameter.m_hash;
		}
	}

	[System.Serializable]
	public struct AnimatorParameter : ISerializationCallbackReceiver
	{
		[SerializeField]
		private string m_triggerName;

		private int m_hash;

		public bool IsEmpty => string.IsNullOrEmpty(m_triggerName);
		
		public void OnAfterDeserialize()
		{
			m_hash = Animator.StringToHash(m_triggerName);
		}

		public void OnBeforeSerialize()
		{
		}

		public static implicit operator AnimatorParameter(string triggerName)
		{
			return new AnimatorParameter() { m_triggerName = triggerName, m_hash = Animator.StringToHash(triggerName)};
		}

		public static implicit operator int(AnimatorParameter parameter)
		{
			return parameter.m_hash;
		}
	}
}
