/*
 * Creates a ComponentContainer closed over a Type known only at runtime, using reflection and its
 * parameterless constructor.
 */
using System;

namespace Oblelin.Engine.ZoneManagement
{
	internal static class ComponentContainerFactory
	{
		internal static IComponentContainer Build(Type type)
		{
			var containerType = typeof(ComponentContainer<>).MakeGenericType(type);
			var container = Activator.CreateInstance(containerType);
			return (IComponentContainer)container;
		}
	}
}
