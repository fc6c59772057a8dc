/*
 * At runtime startup, finds every non-abstract class in SingletonScriptableObject's assembly whose
 * direct base is a closed SingletonScriptableObject<>. It reads each one's static Instance, so
 * every such getter runs once at load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Oblelin.Engine
{
	public class SingletonScriptableObjectsInitializer
	{
		[RuntimeInitializeOnLoadMethod]
		private static void Init()
		{
			var genericDefinition = typeof(SingletonScriptableObject<>);
			var scriptableSingletons = ScanTypesDerivedFrom(genericDefinition, genericDefinition.Assembly);
			foreach (var scriptableSingleton in scriptableSingletons)
			{
				scriptableSingleton.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
					.GetValue(null);
			}
		}

		private static List<Type> ScanTypesDerivedFrom(Type baseType, Assembly assembly)
		{
			var derivedTypes = new List<Type>();
			Type[] types;
			try
			{
				// If some types fail to load, the exception's partial list is used instead. Its
				// failed entries are null, and the filter below drops them.
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types;
			}

			// Only direct subclasses match; a class deriving from another subclass has a
			// non-generic base and is skipped. The IsAbstract test runs first, so interfaces,
			// whose BaseType is null, never reach the base check.
			var derivedTypesInThisAssembly = types.Where(t =>
				t != null && !t.IsAbstract && (t.BaseType == baseType || (baseType.IsGenericTypeDefinition && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == baseType)));
			derivedTypes.AddRange(derivedTypesInThisAssembly);

			return derivedTypes;
		}
	}
}
