using Oblelin.Engine;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// ConnectionGraph has no properties in its bag; its connections are rebuilt, not saved.
	/// </summary>
	internal class Oblelin_Engine_ConnectionGraph_PropertyBag : ContainerPropertyBag<ConnectionGraph>
	{
		public Oblelin_Engine_ConnectionGraph_PropertyBag()
		{
		}
	}
}
