/*
 * Takes a snapshot of the current app domain's assemblies on first access and returns that same
 * array afterwards, so assemblies loaded later are not in it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Oblelin.Engine
{
	public static class AssemblyCache
	{
		private static Assembly[] m_assemblies;
		public static Assembly[] Assemblies
		{
			get
			{
				if (m_assemblies == null)
					m_assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies()).ToArray();

				return m_assemblies;
			}
		}
	}
}
