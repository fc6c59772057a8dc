using Oblelin.Engine.Serialization;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// LoadWorldComponent has no properties in its bag; a load request is not saved.
	/// </summary>
	internal class Oblelin_Engine_Serialization_LoadWorldComponent_PropertyBag : ContainerPropertyBag<LoadWorldComponent>
	{
		public Oblelin_Engine_Serialization_LoadWorldComponent_PropertyBag()
		{
		}
	}
}
