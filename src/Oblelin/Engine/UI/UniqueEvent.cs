/*
 * Declares an empty marker attribute with no members or usage restrictions.
 */
using System;

namespace Oblelin.Engine.UI
{
    public class UniqueEvent : Attribute
    {
    }
}
