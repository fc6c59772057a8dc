/*
 * Declares only a private array of the characters '<' and '>'.
 */
using System.Reflection;

namespace Oblelin.Engine
{
    public static class MethodInfoExtensions
    {
        private static readonly char[] m_invalidChars = new char[] { '<', '>' };
    }
}
