/*
 * Marker attribute with no members; only its presence on a type carries meaning.
 */
using System;

namespace Oblelin.Engine.ZoneManagement
{
	public class ZoneRequiredComponent : Attribute
	{
	}
}
