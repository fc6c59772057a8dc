/*
 * A lazily created plain singleton per type T. Reflection helpers find a singleton's static
 * Instance property and its protected static Destroy when only a Type is known.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine
{
	public abstract class Singleton<T> where T : new()
	{
		private static T m_instance;

		/// <summary>
		/// The instance is created on first access; after Destroy, the next access creates a fresh
		/// one.
		/// </summary>
		public static T Instance => m_instance ?? (m_instance = new T());

		protected virtual void OnDestroy() { }

		/// <summary>
		/// An exception from the OnDestroy hook is logged, not rethrown, so the slot is reset
		/// either way.
		/// </summary>
		protected static void Destroy()
		{
			try
			{
				(m_instance as Singleton<T>)?.OnDestroy();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			m_instance = default(T);
		}
	}

	public static class SingletonReflection
	{
		public static readonly Type SINGLETON_TYPE = typeof(Singleton<>);
		/// <summary>
		/// FlattenHierarchy makes the static members declared on Singleton&lt;T&gt; visible through
		/// the derived type. Destroy is protected, hence the NonPublic flags in the second set.
		/// </summary>
		private const System.Reflection.BindingFlags STATIC_PUBLIC_FLAGS = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy;
		private const System.Reflection.BindingFlags STATIC_PRIVATE_FLAGS = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy;
		private const string INSTANCE_PROPERTY_NAME = "Instance";
		private const string DESTROY_METHOD_NAME = "Destroy";

		public static bool IsAssignableFrom(Type type)
		{
			return SINGLETON_TYPE.IsGenericAssignableFrom(type);
		}

		public static System.Reflection.PropertyInfo GetInstanceProperty(Type type)
		{
			return type.GetProperty(INSTANCE_PROPERTY_NAME, STATIC_PUBLIC_FLAGS);
		}

		public static System.Reflection.MethodInfo GetDestroyMethod(Type type)
		{
			return type.GetMethod(DESTROY_METHOD_NAME, STATIC_PRIVATE_FLAGS);
		}
	}
}
