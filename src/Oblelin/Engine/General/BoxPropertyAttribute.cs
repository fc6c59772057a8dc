/*
 * Empty marker attribute with no data and no usage restrictions.
 */
using System;

namespace Oblelin.Engine.General
{
    public class BoxPropertyAttribute : Attribute{}
}
